/*
 * Lets the user decide, for each user without a mailbox picked on the choose page, whether it is
 * restored as a new user or overwrites an existing user on the destination server, and then writes
 * those choices into the backup database. When the page becomes visible with an empty table,
 * ReloadData runs BackgroundLoadData behind a modal splash; it looks up each selected user's alias
 * on the destination server and adds a row marked create-new, overwrite or conflict to the shared
 * _dataTable. Selecting a grid row copies that row into the Update group through
 * DataGridView_SelectionChanged, and Save, the overwrite picker and the radio buttons then edit
 * the selected row. OKToProceed refuses to leave while any row is still in conflict, then
 * BackgroundUpdateOfBackupDb copies every row into CUC_AdminUsers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using  Microsoft.VisualBasic;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormConflictResolutionUsersWithoutMailboxes : FrmWizardPageBase
    {
        /// <summary>
        /// Result of looking up an alias on the destination server. ConflictsInConnectionDatabase
        /// returns Conflict only when the lookup itself fails, and FullMatch only when exactly one
        /// user has the alias.
        /// </summary>
        enum MatchType { NoMatch, Conflict, FullMatch };
        /// <summary>
        /// Values are held in the UserState column and read back through ToString and
        /// Enum.TryParse, so the member names, not the numbers starting at 1, are what identify a
        /// row's state.
        /// </summary>
        enum RowState { Conflict = 1, CreateNew, OverwriteExisting };
        /// <summary>
        /// Each member names one column of _dataTable, and every cell and column access goes
        /// through ToString on these members, so renaming a member renames the column everywhere.
        /// </summary>
        enum TableColumnNames { DisplayName, Alias, Status, UserState, ObjectId, RemoteObjectId, RemoteDisplayName, RemoteAlias }

        /// <summary>
        /// One row per selected user. It is the grid's data source and also feeds GetMappings and
        /// the backup update, so the Load handler must create it before any of those run.
        /// </summary>
        DataTable _dataTable;
        /// <summary>
        /// ObjectId of the row last selected in the grid, passed to the backup alias check so a row
        /// is never reported as conflicting with itself.
        /// </summary>
        string _currentlySelectedObjectId;

        #region Interface
        /// <summary>
        /// Builds one mapping per table row, from the backup ObjectId to the destination ObjectId.
        /// Create-new rows carry an empty destination id and name, because both the load and Save
        /// leave those columns blank.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            List<MappingObjectDetails> mappings = new List<MappingObjectDetails>();

            foreach (DataRow row in _dataTable.Rows)
            {
                MappingObjectDetails tmp = new MappingObjectDetails();
                tmp.OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString();
                tmp.OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString();
                tmp.NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString();
                tmp.NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                mappings.Add(tmp);
            }
            return mappings;
        }
        #endregion

        #region constructor and form events
        public FormConflictResolutionUsersWithoutMailboxes()
        {
            InitializeComponent();
            // Uses the designed client height as the minimum scroll area, so the content is
            // scrolled rather than shrunk below that height.
            AutoScrollMinSize = new Size(0, ClientSize.Height);
        }

        private void FormConflictResolutionUsersWithoutMailboxes_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormConflictResolutionUsersWithoutMailboxes", true, true);
            // Only builds the empty columns; rows are filled later, when the VisibleChanged
            // handler calls ReloadData.
            InitalizeDataTable();
        }

        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // Emptying the table makes the VisibleChanged handler reload when this page is shown
            // again, so a changed selection on the choose page is picked up.
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }


        #endregion

        #region save, refresh
        void ButtonSave_Click(System.Object sender, System.EventArgs e)
        {
            // The data row is taken once and written in one edit: a changed name re-sorts the
            // grid, and CurrentRow then names another row.
            var row = ((DataRowView)dataGridView.CurrentRow.DataBoundItem).Row;
            // The trimmed name is written back into the box so no outer spaces are stored; this
            // assignment raises TextChanged when it removes spaces, which turns Save on.
            textNewDisplayName.Text = textNewDisplayName.Text.Trim();

            if (string.IsNullOrEmpty(textNewDisplayName.Text))
            {
                MessageBox.Show("Name cannot be blank");
                return;
            }

            if (string.IsNullOrEmpty(textNewAlias.Text.Trim()))
            {
                MessageBox.Show("Alias cannot be blank");
                return;
            }

            string strError, strShortError;
            // The backup database is checked first: another user selected for restore with the
            // same alias blocks the save.
            if (ConflictsInAccessDatabase(textNewAlias.Text, _currentlySelectedObjectId, out strError, out strShortError))
            {
                MessageBox.Show("The alias conflicts with another user set to be restored:" + strError);
                return;
            }

            string matchdesc;
            string  objectId;
            string  dName;
            string  alias;
            // Only the alias is looked up; the name is used for error text. Any result but NoMatch
            // refuses the save, including a failed lookup reported as Conflict, so an alias
            // already on the destination server cannot be given to a new user.
            if (ConflictsInConnectionDatabase(textNewDisplayName.Text, textNewAlias.Text,  out matchdesc, out  objectId, out dName, out alias) ==MatchType.NoMatch)
            {
                //no conflict
                row.BeginEdit();
                // Clearing the remote columns drops any earlier overwrite target, so GetMappings
                // and the backup update treat the row as new.
                row[TableColumnNames.RemoteObjectId.ToString()] = "";
                row[TableColumnNames.RemoteDisplayName.ToString()] = "";
                row[TableColumnNames.RemoteAlias.ToString()] = "";
                row[TableColumnNames.DisplayName.ToString()] = textNewDisplayName.Text;
                row[TableColumnNames.Alias.ToString()] = textNewAlias.Text;
                row[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                row[TableColumnNames.UserState.ToString()] = RowState.CreateNew;
                row.EndEdit();
                buttonSave.Enabled = false;
                // Re-reads the saved row into the boxes. Filling the boxes raises TextChanged, but
                // the selection handler turns Save off again as its last step.
                DataGridView_SelectionChanged(this, new EventArgs());
                // The backup record is written straight away with an empty destination id and the
                // new flag set, as well as again in OKToProceed.
                UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(), "", row[TableColumnNames.DisplayName.ToString()].ToString(), row[TableColumnNames.Alias.ToString()].ToString(),  true);
                return;
            }

            // Reached for FullMatch or a failed lookup. Save stays enabled, which is how
            // OKToProceed tells that a save it triggered did not succeed.
            MessageBox.Show("The name, alias or extension conflict with another object in the system:" + matchdesc);
        }

        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Ignores events raised while the grid has no selection or is unbound, for example
            // when ReloadData sets DataSource to null.
            if (dataGridView.SelectedRows.Count < 1)
                return;

            if (dataGridView.DataSource == null)
                return;

            buttonSave.Enabled = false;

            DataGridViewRow row = dataGridView.SelectedRows[0];

            // Kept for ConflictsInAccessDatabase, so a later save compares aliases against every
            // other selected user but this one.
            _currentlySelectedObjectId = row.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString();

            RowState state;
            string tmp = row.Cells[TableColumnNames.UserState.ToString()].Value.ToString();
            // Parsing ignores case. Text that is not a member name stops here and leaves the boxes
            // unchanged; a number such as "5" parses but matches no member and falls to the
            // default branch.
            if (!Enum.TryParse(tmp, true, out state))
            {
                Logger.Log("(error) parsing user state in dataGridView_SelectionChanged on FormConflictResolutionUsersWithoutMailboxes.cs:" + tmp, true, true, false, false, true);
                return;
            }
            switch (state)
            {
                case RowState.Conflict:
                case RowState.CreateNew:
                    // Checking a radio raises its CheckedChanged, so UpdateObjectInputControls
                    // sets which boxes and buttons are enabled before the boxes are filled below.
                    if (state == RowState.Conflict)
                        radioStateInConflict.Checked = true;
                    else
                        radioStateCreateNew.Checked = true;
                    textNewDisplayName.Text = row.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
                    textNewAlias.Text = row.Cells[TableColumnNames.Alias.ToString()].Value.ToString();
                    // Rows that are not overwriting get blank overwrite boxes, so a target from a
                    // previously selected row is never shown.
                    textOverwriteDisplayName.Text = "";
                    textOverwriteAlias.Text = "";

                    break;

                case RowState.OverwriteExisting:
                    radioStateOverwriteExisting.Checked = true;
                    textOverwriteDisplayName.Text = row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
                    textOverwriteAlias.Text = row.Cells[TableColumnNames.RemoteAlias.ToString()].Value.ToString();
                    textNewDisplayName.Text = "";
                    textNewAlias.Text = "";
                    break;

                default:
                    Logger.Log("(error) invalid user state encountered in dataGridView_SelectionChanged on FormConflictResolutionUsersWithoutMailboxes.cs:" + tmp, true, true, false, false, true);
                    return;
            };
            // Filling the boxes above raises TextChanged and turns Save on; turning it off here
            // means a plain change of row never counts as an unsaved edit.
            buttonSave.Enabled = false;
        }

        private void FormConflictResolutionUsersWithoutMailboxes_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
                return;

            // Loads only when the page is visible, the table is empty and something is chosen for
            // restore. Previous and Refresh clear the table, so the next visit loads again.
            if (this._dataTable.Rows.Count > 0)
                return;

            // With nothing chosen no load happens; the Shown handler then moves on to the next
            // page.
            if (!FormChooseUsersWithoutMailboxes.Default.IsAtLeastOneItemSelectedForRestore())
                return;

            ReloadData();
        }

        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Colours the whole row once, when its first column is formatted: red for
                // conflict, yellow for overwrite and green for every other state, which covers
                // create-new rows.
                if (e.ColumnIndex == 0)
                {
                    DataGridViewRow row = dataGridView.Rows[(e.RowIndex)];
                    if (row.Cells[TableColumnNames.UserState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                    {
                        row.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else if (row.Cells[TableColumnNames.UserState.ToString()].Value.ToString().Equals(RowState.OverwriteExisting.ToString()))
                    {
                        row.DefaultCellStyle.BackColor = Color.Yellow;
                    }
                    else
                    {
                        row.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                // A formatting error is only written to the console, so painting of the other rows
                // goes on.
                Console.WriteLine(ex);
            }
        }

        private void ButtonRefresh_Click(System.Object sender, System.EventArgs e)
        {
            // Throws away every choice made on this page and rebuilds all rows from the current
            // selection and the destination server.
            _dataTable.Clear();
            ReloadData();
        }
        #endregion

        #region new-vs-overwrite handlers

        private void UpdateObjectInputControls()
        {
            // The new-user boxes are editable only in create-new mode and the picker only in
            // overwrite mode. In conflict mode neither is, so a conflict row is resolved by first
            // choosing one of the other two radios.
            textNewDisplayName.Enabled = radioStateCreateNew.Checked;
            textNewAlias.Enabled = radioStateCreateNew.Checked;

            buttonSelectItemToOverwrite.Enabled = radioStateOverwriteExisting.Checked;

            // Switching to create-new refills the boxes from the current row; when the text
            // differs, TextChanged enables Save. The grid row itself changes only when Save is
            // pressed.
            if (radioStateCreateNew.Checked)
            {
                  // CurrentRow is null when the grid has no rows or is unbound, as during a
                  // reload.
                  if (dataGridView.CurrentRow == null)
                      return;

                textNewAlias.Text = dataGridView.CurrentRow.Cells[TableColumnNames.Alias.ToString()].Value.ToString();
                textNewDisplayName.Text = dataGridView.CurrentRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
            }
        }

        /// <summary>
        /// A switch raises CheckedChanged on both the radio being checked and the one being
        /// cleared, so this runs twice per switch; the outcome depends only on the final Checked
        /// states.
        /// </summary>
        private void RadioStateInConflict_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            UpdateObjectInputControls();
        }

        private void RadioStateCreateNew_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            UpdateObjectInputControls();
        }

        private void RadioStateOverwriteExisting_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            UpdateObjectInputControls();
        }

        void ButtonSelectItemToOverwrite_Click(System.Object sender, System.EventArgs e)
        {
            // Opens a picker of destination users without mailboxes; cancelling leaves the row as
            // it was.
            using (FrmSelectObjectFromConnection dlg = new FrmSelectObjectFromConnection(SearchObjectType.UserWithoutMailbox, 0,  false,  ""))
            {

                if (dlg.ShowDialog() == DialogResult.Cancel)
                    return;

                // For example alias abc, name Test User and id 1234 give "[OVERWRITE] abc [Test
                // User], x1234".
                string msg = string.Format("[OVERWRITE] {0} [{1}], x{2}", dlg.TargetAlias, dlg.TargetDisplayName, dlg.TargetDtmfAccessId);
                // Writes straight into the current grid row, so the choice applies at once without
                // Save and reaches the backup database only in BackgroundUpdateOfBackupDb. The
                // row's own DisplayName and Alias stay those of the backup user.
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = dlg.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = dlg.TargetDisplayName;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteAlias.ToString()].Value = dlg.TargetAlias;
                dataGridView.CurrentRow.Cells[TableColumnNames.Status.ToString()].Value = msg;
                dataGridView.CurrentRow.Cells[TableColumnNames.UserState.ToString()].Value = RowState.OverwriteExisting;

                // Refreshes the radios and boxes from the updated row so the chosen target is
                // shown.
                DataGridView_SelectionChanged(this, new EventArgs());
            }
        }
        #endregion

        #region edit tracking

        private void TextNewAlias_TextChanged(object sender, EventArgs e)
        {
            // Any change, typed or set by code, marks the page as having unsaved edits; code that
            // fills these boxes must turn Save off afterwards.
            buttonSave.Enabled = true;
        }

        private void TextNewDisplayName_TextChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }

        private void DataGridView_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (!dataGridView.ContainsFocus)  //this handler will also fire when the row is programatically deleted.  Ignore this condition.
                return;

            // A disabled Save means nothing is pending, so the row move goes ahead without asking.
            if (!buttonSave.Enabled)
                return;

            if (MessageBox.Show("There are unsaved edits pending.  Press 'yes' to abandon the row move so you can save these or press 'no' to discard the edits and move rows", "Save Pending Edits?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Cancelling keeps the selection on the edited row. Answering No lets the move
                // happen, and the selection handler then overwrites the boxes, discarding the
                // edits.
                e.Cancel = true;
            }
        }
        #endregion

        #region core functionality
        void InitalizeDataTable()
        {
            // On an existing table only the rows are cleared; the columns are added after this.
            if (_dataTable == null)
            {
                _dataTable = new DataTable();
            }
            else
            {
                _dataTable.Clear();
            }

            // Comparisons inside the table ignore case, including the alias sort.
            _dataTable.CaseSensitive = false;
            // One column per TableColumnNames member, named after it. The columns are
            // string-typed, so RowState values assigned later are stored as their names, which the
            // ToString comparisons rely on.
            foreach (string colName in Enum.GetNames(typeof(TableColumnNames)))
            {
                if (colName.Equals("IsTemplate"))
                {
                    _dataTable.Columns.Add(colName, typeof(Boolean));
                }
                else
                {
                    _dataTable.Columns.Add(colName, typeof(string));
                }
            }
        }

        void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Display Name";
            dataGridView.Columns[TableColumnNames.Status.ToString()].HeaderText = "Status";

            // The grid generated one column per table column; hiding these leaves display name,
            // alias and status visible.
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteAlias.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.UserState.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

            // Rows are shown sorted by alias, ascending.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.Alias.ToString()], ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }

        void ReloadData()
        {
            // Unbinding first lets the background task fill _dataTable without the grid reacting
            // to each added row.
            dataGridView.DataSource = null;
            FrmSplashScreen oSplashScreen = new FrmSplashScreen();

            // The load starts only once the modal splash is on screen. The handler pumps messages
            // every 50 ms until the task ends, then closes the splash, which makes ShowDialog
            // return.
            oSplashScreen.Shown += ((a, e) =>
            {
                var t = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    BackgroundLoadData(oSplashScreen);
                });

                while (!t.Wait(50))
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                oSplashScreen.Close();
            });

            oSplashScreen.ShowDialog(this);
            // Rebinding after the load shows all rows at once and recreates the columns that
            // UpdateGridDisplay then configures.
            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        private void BackgroundLoadData(FrmSplashScreen pSplash)
        {
            int itemNum = 0;
            _dataTable.Clear();

            // Runs on the worker task. Each selected user gets one row, counted on the splash as
            // User #1, User #2 and so on, in the order the choose page returns them.
            foreach (UserObjectDetails oUser in FormChooseUsersWithoutMailboxes.Default.GetSelectedUsers())
            {
                itemNum++;
                pSplash.SplashLabelText = "User #" + itemNum;
                string matchdescription;
                string strOverwriteObjectId;
                string strOverwriteDisplayName;
                string strOverwriteAlias;
                MatchType matchtype = ConflictsInConnectionDatabase(oUser.DisplayName, oUser.Alias, out matchdescription, out strOverwriteObjectId, out strOverwriteDisplayName, out strOverwriteAlias);
                AddUserToGrid(oUser.ObjectId, oUser.DisplayName, oUser.Alias, strOverwriteObjectId, strOverwriteDisplayName, strOverwriteAlias, matchdescription, matchtype);
            }
        }


        MatchType ConflictsInConnectionDatabase(string pName, string pAlias,  out string pMatchDescription, out string pOverwriteObjectId, out string pOverwriteDisplayName, out string pOverwriteAlias)
        {
            pOverwriteObjectId = "";
            pOverwriteDisplayName = "";
            pOverwriteAlias = "";
            pMatchDescription = "";
            
            DataTable rtDtbl;

            //ignore extensions matches when the alias is matched.  No requirement that the extensions be equal.
            string sqlstmt = "Select ObjectId, DisplayName, Alias from vw_usernonsubscriber WHERE fn_tolower(alias)=?";

            // The alias is lowered here and the column is lowered in the query, so "ABC" matches
            // "abc"; the value fills the ? placeholder.
            var result = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(sqlstmt, out rtDtbl, false, new object[] { pAlias.QuerySafe().ToLower() });
            if (!result.Successful)
            {
                pMatchDescription = string.Format("(error) checking for name conflict in ConflictsInConnectionDatabase on FormConflcitResoltionUsersWithoutMailboxes.cs. User name={0}, error={1}", pName, result);
                Logger.Log(pMatchDescription, true, true);
                // A failed query counts as a conflict, so the row blocks OKToProceed until it is
                // resolved or refreshed.
                return MatchType.Conflict;
            }
            // Exactly one row gives an overwrite target; zero rows, or more than one, are reported
            // as NoMatch.
            if (rtDtbl.Rows.Count == 1)
            {
                pOverwriteDisplayName = rtDtbl.Rows[0]["DisplayName"].ToString();
                pOverwriteObjectId = rtDtbl.Rows[0]["ObjectId"].ToString();
                pOverwriteAlias = rtDtbl.Rows[0]["Alias"].ToString();
                return MatchType.FullMatch;
            }
            return MatchType.NoMatch;
        }


        bool ConflictsInAccessDatabase(string pAlias, string pExcludeObjectId, out string strError, out string strShortError)
        {
            strError = "";
            strShortError = "";

            // Looks for a user selected for restore, other than the excluded one, with the same
            // alias. The empty default means none was found, so any non-empty name is a conflict.
            string name = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM CUC_AdminUsers WHERE Selected=true AND ObjectId <> ? AND Alias=?", true, "", pExcludeObjectId, pAlias);
            if (name.Length > 0)
            {
                strError = "The alias with a user set to be restored from backup- display name =" + name;
                strShortError = "Alias, user: " + name;
                return true;
            }
            return false;
        }


        void AddUserToGrid(string pObjectId, string pName, string pAlias, string pConnectionObjectId, string pConnectionDisplayName, string pConnectionAlias, string pOverwriteDescription, MatchType pMatchType)
        {
            try
            {
                // The row is appended before its cells are set; if filling it throws, the error is
                // logged and the row stays with whatever was already set.
                DataRow row = _dataTable.Rows.Add();

                row[TableColumnNames.DisplayName.ToString()] = pName;
                row[TableColumnNames.ObjectId.ToString()] = pObjectId;
                row[TableColumnNames.Alias.ToString()] = pAlias;
                row[TableColumnNames.RemoteObjectId.ToString()] = pConnectionObjectId;
                row[TableColumnNames.RemoteDisplayName.ToString()] = pConnectionDisplayName;
                row[TableColumnNames.RemoteAlias.ToString()] = pConnectionAlias;

                // NoMatch becomes create-new, Conflict becomes conflict with the error text, and
                // FullMatch becomes overwrite. For FullMatch the lookup leaves the description
                // empty, so the status reads just "[OVERWRITE] ".
                if (pMatchType == MatchType.NoMatch)
                {
                    row[TableColumnNames.UserState.ToString()] = RowState.CreateNew;
                    row[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                }
                else if (pMatchType == MatchType.Conflict)
                {
                    row[TableColumnNames.UserState.ToString()] = RowState.Conflict;
                    row[TableColumnNames.Status.ToString()] = "[CONFLICT] " + pOverwriteDescription; ;
                }
                else
                {
                    row[TableColumnNames.UserState.ToString()] = RowState.OverwriteExisting;
                    row[TableColumnNames.Status.ToString()] = "[OVERWRITE] " + pOverwriteDescription; ;
                }

            }
            catch (Exception exceptionError)
            {
                Logger.Log("(error) adding user to grid, name=" + pName + ", Name=" + pName + "\r\nerror=" + exceptionError.Message, true, true, false, false, true);
                if (Debugger.IsAttached)
                    Debugger.Break();
            }
        }


        #endregion
        #region advance to the next data entry page and update the data structure with our edits

        public override bool OKToProceed()
        {
            //this method prepares the restore of the data.  No conflicts can be present and this method ensures that the data is correctly synchronized between the destination connection and the backup data tables
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev < 47)
                return true;

            // Pending edits are either saved, staying on the page if Save is still enabled because
            // the save was refused, or discarded by re-reading the selected row.
            if (buttonSave.Enabled)
            {
                if (MessageBox.Show("There are unsaved edits - press 'NO' to discard the changes and move to the next page or press 'YES' to save the changes first", "Save Pending Changes?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    ButtonSave_Click(this, new EventArgs());
                    if (buttonSave.Enabled) //means there is an error on the page
                        return false;
                }
                else
                {
                    DataGridView_SelectionChanged(this, new EventArgs());
                    buttonSave.Enabled = false;
                }
            }

            //if any showstoppers- move to the grid and display, abort
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Cells[TableColumnNames.UserState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                {
                    dataGridView.CurrentCell = row.Cells[0];
                    MessageBox.Show("You must resolve all conflicts before proceeding");
                    return false;
                }
            }

            // Same splash-and-pump pattern as ReloadData. ShowDialog returns only after the backup
            // update ends, so this method returns true with the records already written.
            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";
            this.UseWaitCursor = true;
            oSplashScreen.Shown += ((a, e) =>
            {
                var t = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    BackgroundUpdateOfBackupDb();
                });

                while (!t.Wait(50))
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                oSplashScreen.Close();
                this.UseWaitCursor = false;
            });

            oSplashScreen.ShowDialog(this);
            return true;
        }

        void BackgroundUpdateOfBackupDb()
        {
            // Clears the new flag on every backup user first, so only rows of this table can end
            // up flagged new.
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CUC_AdminUsers SET new=false");

            foreach (DataRow row in _dataTable.Rows)
            {
                // Create-new rows are written with new=true, and overwrite rows with new=false and
                // their destination id.
                bool new_user_transfer = row[TableColumnNames.UserState.ToString()].ToString().Equals(RowState.CreateNew.ToString());
                UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(), row[TableColumnNames.RemoteObjectId.ToString()].ToString(), row[TableColumnNames.DisplayName.ToString()].ToString(), row[TableColumnNames.Alias.ToString()].ToString(), new_user_transfer);
            }
        }

        void UpdateBackupDataRecord(string pMdbObjectId, string pCxnObjectId, string pDisplayName, string pAlias, bool pCreateAsNew)
        {
            // Marks the backup user selected and stores the name, alias, destination id and new
            // flag, keyed by the backup ObjectId; the arguments fill the ? placeholders in order.
            // A failure is only logged.
            if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CUC_AdminUsers SET selected=true, new=?, NewObjectId=?, DisplayName=?, Alias=? WHERE ObjectId=?", pCreateAsNew, pCxnObjectId, pDisplayName, pAlias, pMdbObjectId))
            {
                Logger.Log("(error) updating the MDB backup file for user info in UpdateBackupDataRecord on FormConflictResolutionUsersWithoutMailboxes.cs", true, true);
            }
        }
        #endregion

        private void FormConflictResolutionUsersWithoutMailboxes_Shown(object sender, EventArgs e)
        {
            buttonSave.Enabled = false;

            // With nothing chosen for restore, ButtonNext_Click is called at once, so this page is
            // passed over without input.
            if (!FormChooseUsersWithoutMailboxes.Default.IsAtLeastOneItemSelectedForRestore())
                ButtonNext_Click(this, new EventArgs());
        }
    }
}
