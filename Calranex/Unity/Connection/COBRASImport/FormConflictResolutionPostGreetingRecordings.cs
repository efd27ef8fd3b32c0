/*
 * Implements a wizard page that lists the post greeting recordings picked for restore and lets the
 * user resolve display-name clashes with the destination system before moving on. When the page
 * becomes visible with an empty table, each selected greeting is looked up by display name in the
 * destination database on a background task while a splash screen pumps messages, and is added to
 * a shared DataTable as create-new, overwrite or conflict. The grid is bound to that table.
 * Selecting a row loads its state into the radio buttons and text boxes below. Save renames a row
 * to an unused name, while Select points it at an existing object to overwrite. OKToProceed blocks
 * leaving while any row is still in conflict, and GetMappings later turns every row into an
 * old-to-new id mapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
	public class FormConflictResolutionPostGreetingRecordings : FrmWizardPageBase
    {

        #region singleton code

        /// <summary>
        /// Built lazily by Default and reset to null when the form closes, so the next access after
        /// a close builds a fresh form instead of returning a disposed one.
        /// </summary>
        private static FormConflictResolutionPostGreetingRecordings _defaultInstance;
        public static FormConflictResolutionPostGreetingRecordings Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormConflictResolutionPostGreetingRecordings();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        public FormConflictResolutionPostGreetingRecordings()
        {
            InitializeComponent();
            // A zero width with the designed client height gives only a vertical scroll bar when
            // the page is shrunk below 584 pixels high.
            AutoScrollMinSize = new Size(0, ClientSize.Height);
        }
        #endregion

        /// <summary>
        /// Rows are added by BackgroundLoadData and edited by Save and Select; VisibleChanged
        /// reloads only when it is empty, so clearing it forces a fresh lookup.
        /// </summary>
        DataTable _dataTable;
        /// <summary>
        /// Set from the selected row in DataGridView_SelectionChanged and used by ButtonSave_Click
        /// to leave the row's own backup record out of the duplicate-name query.
        /// </summary>
        string _currentlySelectedObjectId;

        /// <summary>
        /// Stored into a string column, so the column holds the member name; OKToProceed and
        /// CellFormatting compare it with RowState.X.ToString(), and SelectionChanged parses it
        /// back.
        /// </summary>
        enum RowState { Conflict = 1, CreateNew, OverwriteExisting }

        /// <summary>
        /// Within this file Conflict is returned only when the destination lookup fails; a name
        /// match is always FullMatch.
        /// </summary>
        enum MatchType { NoMatch, Conflict, FullMatch}

        /// <summary>
        /// name of columns in the view which matches the layout of the grid
        /// </summary>
        enum TableColumnNames { DisplayName, Status, GreetingState, ObjectId, RemoteObjectId, RemoteDisplayName }

        /// <summary>
        /// Builds one mapping per table row, whatever its state: for example a row renamed to
        /// create new gives OldObjectId = backup id and NewObjectId = "", while an overwrite row
        /// carries the chosen remote id and name.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            List<MappingObjectDetails> retVal = new List<MappingObjectDetails>();
            foreach (DataRow dr in _dataTable.Rows)
            {
                MappingObjectDetails mappingItem = new MappingObjectDetails();

                mappingItem.OldObjectId = dr[TableColumnNames.ObjectId.ToString()].ToString();
                mappingItem.OldObjectDescription = dr[TableColumnNames.DisplayName.ToString()].ToString();

                mappingItem.NewObjectId = dr[TableColumnNames.RemoteObjectId.ToString()].ToString();
                mappingItem.NewObjectDescription = dr[TableColumnNames.RemoteDisplayName.ToString()].ToString();

                retVal.Add(mappingItem);
            }
            return retVal;
        }


        /// <summary>
        /// Called from Load so the table and its six string columns exist before VisibleChanged or
        /// any button reads _dataTable.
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

            // Makes string comparisons inside the table, such as the DisplayName sort, ignore
            // case.
            _dataTable.CaseSensitive = false;

            //create columns
            foreach (string columnName in Enum.GetNames(typeof(TableColumnNames)))
            {
                _dataTable.Columns.Add(columnName, typeof(string));
            }
        }

        /// <summary>
        /// apply sorting, and formatting changes to datagrid - adjust contents before re-sizing 
        /// </summary>
        private void UpdateGridDisplay()
        {
            // The grid has no designer columns, so these columns come from binding to _dataTable
            // and are found by the enum names used as column names.
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Display Name";
            dataGridView.Columns[TableColumnNames.Status.ToString()].HeaderText = "Status";

            // hide these columns
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.GreetingState.ToString()].Visible = false;


            // Only DisplayName and Status stay visible; the ids, the remote name and the state
            // text are kept in hidden columns that the event handlers read.
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            // sort after select on order in display name
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);

            dataGridView.ForceResize();
        }

        private void ReloadData()
        {
            // Unbinds the grid while the table is cleared and refilled, and binds it again only
            // after the load finishes.
            dataGridView.DataSource = null;

            //display the splash screen while the greetings are checked...
            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            // The load starts only once the modal splash is on screen; the UI thread waits in 50
            // ms steps and calls DoEvents so the splash keeps painting. Closing it ends
            // ShowDialog, and the code after ShowDialog runs only then.
            oSplashScreen.Shown += delegate
            {
                Task loadTask = Task.Factory.StartNew(() => { BackgroundLoadData(oSplashScreen); });
                while (!loadTask.Wait(50))
                    Application.DoEvents();
                oSplashScreen.Close();
            };
            oSplashScreen.ShowDialog(this);
           
            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        /// <summary>
        /// Runs on the task thread, clearing the table and then adding one row per selected
        /// greeting while the splash label counts them, e.g. "Greeting #3".
        /// </summary>
        private void BackgroundLoadData(FrmSplashScreen pSplash)
        {
            string overwriteDescription, connectionObjectId, connectionDisplayName;


            int count = 0;
            _dataTable.Clear();
            foreach (ObjectDetails objectDetails in FormChoosePostGreetingRecordings.Default.GetSelectedGreetings())
            {
                count++;
                pSplash.SplashLabelText = "Greeting #" + count;

                //NOTE: with post greeting recordings we are trying to match on the display name for them all
                MatchType retval = ConflictsInConnectionDatabase(objectDetails.DisplayName, out overwriteDescription, out connectionObjectId, out connectionDisplayName);

                AddGreetingToGrid(objectDetails.ObjectId, objectDetails.DisplayName, connectionObjectId, connectionDisplayName, overwriteDescription, retval);
            }
        }


        /// <summary>
        /// The destination view is queried by lowercased display name on both sides, so "Main
        /// Greeting" matches "main greeting". When one or more rows come back, the first row's id
        /// and name are returned with FullMatch. A failed query is logged and reported as Conflict,
        /// with the error text in pMatchDescription, so the row is shown as a conflict and blocks
        /// leaving the page.
        /// </summary>
        private MatchType ConflictsInConnectionDatabase(string pName, out string pMatchDescription, out string pOverwriteObjectId, out string pOverwriteDisplayName)
        {
            pOverwriteObjectId = "";
            pOverwriteDisplayName = "";
            pMatchDescription = "";

            DbFetchResult result;
            DataTable table;
            // The varchar(64) cast matches the 64-character MaxLength on textNewDisplayName.
            string sql = "Select ObjectId, DisplayName from vw_PostGreetingRecording WHERE fn_tolower(displayname)::varchar(64) = ?";
            
            result = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(sql, out table, false, pName.ToLower());
            
            if (!result.Successful)
            {
                pMatchDescription = "(error) checking for name conflict in ConflictsInConnectionDatabase on FormConflictResolutionPostGreetingRecordings.cs:" + result.ToString();
                Logger.Log(pMatchDescription, true, true);
                return MatchType.Conflict;
            }

            if (table.Rows.Count > 0)
            {
                pOverwriteDisplayName = table.Rows[0]["DisplayName"].ToString();
                pOverwriteObjectId = table.Rows[0]["ObjectId"].ToString();
                return MatchType.FullMatch;
            }

            return MatchType.NoMatch;
        }

        /// <summary>
        /// Checks the backup database for another greeting that is also selected for restore and
        /// has exactly this display name, leaving out pExcludeObjectId so a row does not clash with
        /// its own record; any non-empty result counts as a clash.
        /// </summary>
        private bool ConflictsInAccessDatabase(string pDisplayName, string pExcludeObjectId, out string strError, out string strShortError)
        {
            strError = "";
            strShortError = "";

            // look for another selected greeting with the same display name
            string sql = "SELECT DisplayName FROM CUC_PostGreetingRecording WHERE Selected=true AND ObjectId <> ? AND DisplayName=?";

            object[] parameters = { pExcludeObjectId, pDisplayName };
            if (DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(sql, false, "", parameters).Length > 0)
            {
                strError = "The display name conflicts with another greeting set to be restored from backup";
                strShortError = "Display name of another greeting set to be restored";
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// FullMatch and any other unlisted value fall to the overwrite branch.
        /// pOverwriteDescription is filled only when the lookup failed, so for a normal match the
        /// status reads just "[OVERWRITE] ".
        /// </summary>
        private void AddGreetingToGrid(string pObjectId, string pName, string pConnectionObjectId, string pConnectionDisplayName, string pOverwriteDescription, MatchType pMatchType)
        {
            try
            {
                // Rows.Add() with no values appends an empty row, and its cells are filled below.
                DataRow dr = _dataTable.Rows.Add();

                dr[TableColumnNames.DisplayName.ToString()] = pName;

                dr[TableColumnNames.ObjectId.ToString()] = pObjectId;
                dr[TableColumnNames.RemoteObjectId.ToString()] = pConnectionObjectId;
                dr[TableColumnNames.RemoteDisplayName.ToString()] = pConnectionDisplayName;

                switch (pMatchType)
                {
                    case MatchType.NoMatch:
                        dr[TableColumnNames.GreetingState.ToString()] = RowState.CreateNew;
                        dr[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                        break;
                    case MatchType.Conflict:
                        dr[TableColumnNames.GreetingState.ToString()] = RowState.Conflict;
                        dr[TableColumnNames.Status.ToString()] = "[CONFLICT] " + pOverwriteDescription;        
                        break;
                    default:
                        dr[TableColumnNames.GreetingState.ToString()] = RowState.OverwriteExisting;
                        dr[TableColumnNames.Status.ToString()] = "[OVERWRITE] " + pOverwriteDescription;        
                        break;
                }
            }
            catch (Exception exc)
            {
                // A failed row is logged and skipped, so the table can hold fewer rows than
                // greetings were selected.
                Logger.Log("(error) adding greeting to grid, name=" + pName + "\r\nerror=" + exc.Message, true, true, false, false, true);
                if (Debugger.IsAttached) Debugger.Break();
            }
        }

        /// <summary>
        /// Handles pending edits first. Yes tries to save and keeps the user on the page if Save is
        /// still enabled afterwards, meaning validation rejected the name. No reloads the controls
        /// from the row, which throws away the typed text. Then the first row still in Conflict, if
        /// any, is selected and leaving is refused.
        /// </summary>
        public override bool OKToProceed()
        {
            //prompt user to save the edits
            if (buttonSave.Enabled)
            {
                if (MessageBox.Show("There are unsaved edits - press 'NO' to discard the changes and move to the next page or press 'YES' to save the changes first", "Save Pending Changes?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    ButtonSave_Click(this, new EventArgs());
                    // if the attempt to save failed
                    if (buttonSave.Enabled)
                        return false;
                }
                else
                {
                    //fire event to discard edits
                    DataGridView_SelectionChanged(this, new EventArgs());
                    buttonSave.Enabled = false;
                }
            }

            foreach (DataGridViewRow dr in dataGridView.Rows)
            {
                if (dr.Cells[TableColumnNames.GreetingState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                {
                    dataGridView.CurrentCell = dr.Cells[0];
                    MessageBox.Show("You must resolve all conflicts before proceeding");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Clearing the table makes VisibleChanged run a fresh lookup when the user comes back to
        /// this page, since it reloads only an empty table.
        /// </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();

            base.ButtonPrevious_Click(sender, e);
        }


        private void FormConflictResolutionPostGreetingRecordings_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormConflictResolutionPostGreetingRecordings", true, true);
            InitalizeDataTable();
        }

        /// <summary>
        /// The trimmed name must be non-blank and must not clash with another selected backup
        /// greeting. It must also give NoMatch in the destination, so an existing name, or a failed
        /// lookup reported as Conflict, is refused. On success the row becomes CREATE NEW with its
        /// remote id and name cleared.
        /// </summary>
        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // The data row is taken once and written in one edit: a changed name re-sorts the
            // grid, and CurrentRow then names another row.
            var row = ((DataRowView)dataGridView.CurrentRow.DataBoundItem).Row;
            textNewDisplayName.Text = textNewDisplayName.Text.Trim();
            if (string.IsNullOrEmpty(textNewDisplayName.Text))
            {
                MessageBox.Show("Name cannot be blank");
                return;
            }

            string descriptionMatch;
            string objectId, displayName;
            
            // Only descriptionMatch is used here; displayName is overwritten by the destination
            // lookup below.
            if (ConflictsInAccessDatabase(textNewDisplayName.Text, _currentlySelectedObjectId, out descriptionMatch, out displayName))
            {
                MessageBox.Show("The name conflicts with another greeting set to be restored:" + descriptionMatch);
                return;
            }
                
            if (ConflictsInConnectionDatabase(textNewDisplayName.Text, out descriptionMatch, out objectId, out displayName) == MatchType.NoMatch)
            {
                    row.BeginEdit();
                    row[TableColumnNames.RemoteObjectId.ToString()] = "";
                    row[TableColumnNames.RemoteDisplayName.ToString()] = "";
                    row[TableColumnNames.DisplayName.ToString()] = textNewDisplayName.Text;

                    row[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                    row[TableColumnNames.GreetingState.ToString()] = RowState.CreateNew;
                    row.EndEdit();

                    // Clears the pending-edit flag before reloading the controls, so OKToProceed
                    // and RowValidating no longer treat the page as having unsaved edits.
                    buttonSave.Enabled = false;

                    //fire event to populate input data
                    DataGridView_SelectionChanged(this, new EventArgs());
                    // Writes the new name back to the backup record, so later
                    // ConflictsInAccessDatabase checks, from this or other pages, see the renamed
                    // greeting.
                    UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(), row[TableColumnNames.DisplayName.ToString()].ToString());
                
            }
            else
            {
                MessageBox.Show("The name or extension conflict with another object in the system:" + descriptionMatch);            }
        }

        /// <summary>
        /// A failed update is only logged; the grid row keeps the new name either way.
        /// </summary>
        private void UpdateBackupDataRecord(string pMdbObjectId, string pDisplayName)
        {
            // update record of change in MDB object in the event that user goes backs later they have pending updates from other screens
            if (DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CUC_PostGreetingRecording SET DisplayName=? WHERE ObjectId=?", pDisplayName, pMdbObjectId) == false)
            {
                Logger.Log("(error) updating the MDB backup file in UpdateBackupDataRecord on FormConflictResolutionPostGreetingRecordings.cs", true, true);
            }
        }

        /// <summary>
        /// Loads the selected row into the edit controls. Conflict and CreateNew rows show their
        /// own name in the new-name box, while OverwriteExisting rows show the target name in the
        /// read-only box. The state text is parsed ignoring case, and a row whose state cannot be
        /// parsed is logged and left alone.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count < 1)
                return;

            
            // Guards the moment in ReloadData when the grid is unbound while the table is
            // refilled.
            if (dataGridView.DataSource is null)
                return;
            buttonSave.Enabled = false;


            DataGridViewRow gridRow = dataGridView.SelectedRows[0];
            
            // MultiSelect is off and whole rows are selected, so SelectedRows[0] is the one
            // selected row.
            _currentlySelectedObjectId = gridRow.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString();

            RowState formState; string rowStateText;
            rowStateText = gridRow.Cells[TableColumnNames.GreetingState.ToString()].Value.ToString();
            if (!Enum.TryParse(rowStateText, true, out formState))
            {   
                Logger.Log("(error) parsing state in dataGridView_SelectionChanged on FormConflictResolutionPostGreetingRecordings.cs:" + rowStateText, true, true, false, false, true);
                return;
            }

            switch (formState)
            {
                case RowState.Conflict:
                case RowState.CreateNew:
                    if (formState == RowState.Conflict)
                        radioStateInConflict.Checked = true;
                    else
                        radioStateCreateNew.Checked = true;

                    // Setting the text fires TextNewDisplayName_TextChanged, which enables Save.
                    textNewDisplayName.Text = gridRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
                    textOverwriteDisplayName.Text = "";

                    break;
                case RowState.OverwriteExisting:
                    radioStateOverwriteExisting.Checked = true;

                    textOverwriteDisplayName.Text = gridRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
                    textNewDisplayName.Text = "";
                    break;
                default:
                    Logger.Log("(error) invalid state encountered in dataGridView_SelectionChanged on FormConflictResolutionPostGreetingRecordings.cs:" + rowStateText, true, true, false, false, true); 
                    return;
            }

            // Disabled again because filling the text boxes above enabled Save through
            // TextChanged; without this, just selecting a row would look like an unsaved edit.
            buttonSave.Enabled = false;

        }

        /// <summary>
        /// Reloads only when the page is shown, the table is empty and at least one greeting is
        /// selected, so earlier resolutions survive going forward and back through the wizard.
        /// </summary>
        private void FormConflictResolutionPostGreetingRecordings_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                return;

            // only load if the table is empty
            if (_dataTable.Rows.Count > 0)
                return;

            // no item selected to continue
            if (FormChoosePostGreetingRecordings.Default.IsAtLeastOneItemSelectedForRestore() == false)
                return;

            ReloadData();
        }

        /// <summary>
        /// Colours the whole row once per row, on column 0: Conflict is tomato, OverwriteExisting
        /// is yellow and CreateNew is green. Any exception is written to the console and the row
        /// keeps its previous colour.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0)
                {
                    DataGridViewRow dr = dataGridView.Rows[e.RowIndex];

                    if (dr.Cells[TableColumnNames.GreetingState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                    {
                        dr.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else if (dr.Cells[TableColumnNames.GreetingState.ToString()].Value.ToString().Equals(RowState.OverwriteExisting.ToString()))
                    {
                        dr.DefaultCellStyle.BackColor = Color.Yellow;                        
                    }
                    else
                    {
                        dr.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }   
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc);
            }
        }

        /// <summary>
        /// Throws away every manual rename or overwrite choice and repeats the destination lookup
        /// for all selected greetings.
        /// </summary>
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// The name box is editable only for CreateNew and the Select button only for
        /// OverwriteExisting. Picking CreateNew refills the box with the current row's name, which
        /// also enables Save.
        /// </summary>
        private void UpdateObjectInputControls()
        {
            textNewDisplayName.Enabled = radioStateCreateNew.Checked;
            buttonSelectItemToOverwrite.Enabled = radioStateOverwriteExisting.Checked;

            if (radioStateCreateNew.Checked)
            {

                if (dataGridView.CurrentRow is null)
                    return;
                textNewDisplayName.Text = dataGridView.CurrentRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
            }
        }

        /// <summary>
        /// Shared by all three radio buttons; the conflict radio is disabled in the designer, so
        /// only code can check it.
        /// </summary>
        private void RadioStateInConflict_CheckedChanged(object sender, EventArgs e)
        {
            UpdateObjectInputControls();
        }

        private void ButtonSelectItemToOverwrite_Click(object sender, EventArgs e)
        {             // show select object form
            // Cancel leaves the row unchanged. Otherwise the status gets the target name plus its
            // access id when there is one, e.g. "[OVERWRITE] Sales x1234".
            using (FrmSelectObjectFromConnection frmSelect = new FrmSelectObjectFromConnection(SearchObjectType.PostGreetingRecording))
            {
                if (frmSelect.ShowDialog() == DialogResult.Cancel)
                    return;
                string state = string.Format("[OVERWRITE] {0}", frmSelect.TargetDisplayName);
                if (!string.IsNullOrEmpty(frmSelect.TargetDtmfAccessId))
                    state += " x" + frmSelect.TargetDtmfAccessId;

                // Writes go through the bound grid cells into the table row. The row becomes
                // OverwriteExisting without any name check, and reloading the controls afterwards
                // clears Save.
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = frmSelect.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = frmSelect.TargetDisplayName;

                dataGridView.CurrentRow.Cells[TableColumnNames.Status.ToString()].Value = state;
                dataGridView.CurrentRow.Cells[TableColumnNames.GreetingState.ToString()].Value = RowState.OverwriteExisting;
                
                //fire event to populate input data
                DataGridView_SelectionChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Fires on programmatic changes too, which is why the selection and save code turn Save
        /// off again afterwards.
        /// </summary>
        private void TextNewDisplayName_TextChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }

        /// <summary>
        /// Asks only when the grid has focus and Save is enabled. Yes cancels the row move so the
        /// edit can be saved. No lets the move go ahead, and SelectionChanged then overwrites the
        /// text box, which discards the edit.
        /// </summary>
        private void DataGridView_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            //NOTE: this event gets fired upon called focus on the control
            if (!dataGridView.ContainsFocus | !buttonSave.Enabled)
                return;
            
            //prompt user to save the edits
            if (MessageBox.Show("There are unsaved edits pending.  Press 'yes' to abandon the row move so you can save these or press 'no' to discard the edits and move rows", "Save Pending Edits?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                //allow them to save
                e.Cancel = true;
            }
        }

        /// <summary>
        /// If nothing was selected for restore the page skips itself by acting as if Next were
        /// pressed; VisibleChanged loads no data in that case either.
        /// </summary>
        private void FormConflictResolutionPostGreetingRecordings_Shown(object sender, EventArgs e)
        {

            buttonSave.Enabled = false;

            if (!FormChoosePostGreetingRecordings.Default.IsAtLeastOneItemSelectedForRestore())
                ButtonNext_Click(this, new EventArgs());
        }

        #region designer code

        private IContainer components;
        private GroupBox grpUpdateBox;
        private Button buttonSelectItemToOverwrite;
        private TextBox textOverwriteDisplayName;
        private Label labelOverwriteDisplayName;
        private Button buttonSave;
        private Button buttonRefresh;
        private TextBox textNewDisplayName;
        private Label labelNewDisplayName;
        private RadioButton radioStateOverwriteExisting;
        private RadioButton radioStateCreateNew;
        private RadioButton radioStateInConflict;
        private CustomDataGridView dataGridView;

        /// <summary>
        /// Disposes the designer component container along with the form.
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
        /// The grid is read-only with single full-row selection and edits only in code, so rows
        /// change only through Save and Select. The new-name box is limited to 64 characters, and
        /// all three radios share one CheckedChanged handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpUpdateBox = new GroupBox();
            this.buttonSelectItemToOverwrite = new Button();
            this.textOverwriteDisplayName = new TextBox();
            this.labelOverwriteDisplayName = new Label();
            this.buttonSave = new Button();
            this.buttonRefresh = new Button();
            this.textNewDisplayName = new TextBox();
            this.labelNewDisplayName = new Label();
            this.radioStateOverwriteExisting = new RadioButton();
            this.radioStateCreateNew = new RadioButton();
            this.radioStateInConflict = new RadioButton();
            this.dataGridView = new CustomDataGridView();
            this.grpUpdateBox.SuspendLayout();
            ((ISupportInitialize)this.dataGridView).BeginInit();
            this.SuspendLayout();
            // 
            // grpUpdateBox
            // 
            this.grpUpdateBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grpUpdateBox.Controls.Add(this.buttonSelectItemToOverwrite);
            this.grpUpdateBox.Controls.Add(this.textOverwriteDisplayName);
            this.grpUpdateBox.Controls.Add(this.labelOverwriteDisplayName);
            this.grpUpdateBox.Controls.Add(this.buttonSave);
            this.grpUpdateBox.Controls.Add(this.buttonRefresh);
            this.grpUpdateBox.Controls.Add(this.textNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.labelNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.radioStateOverwriteExisting);
            this.grpUpdateBox.Controls.Add(this.radioStateCreateNew);
            this.grpUpdateBox.Controls.Add(this.radioStateInConflict);
            this.grpUpdateBox.Location = new Point(12, 379);
            this.grpUpdateBox.Name = "grpUpdateBox";
            this.grpUpdateBox.Size = new Size(806, 147);
            this.grpUpdateBox.TabIndex = 91;
            this.grpUpdateBox.TabStop = false;
            this.grpUpdateBox.Text = "Update";
            // 
            // buttonSelectItemToOverwrite
            // 
            this.buttonSelectItemToOverwrite.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonSelectItemToOverwrite.Image = Properties.Resources.binoculars_32;
            this.buttonSelectItemToOverwrite.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonSelectItemToOverwrite.Location = new Point(716, 106);
            this.buttonSelectItemToOverwrite.Name = "buttonSelectItemToOverwrite";
            this.buttonSelectItemToOverwrite.Size = new Size(84, 35);
            this.buttonSelectItemToOverwrite.TabIndex = 94;
            this.buttonSelectItemToOverwrite.Text = "Select      ";
            this.buttonSelectItemToOverwrite.UseVisualStyleBackColor = true;
            this.buttonSelectItemToOverwrite.Click += new EventHandler(this.ButtonSelectItemToOverwrite_Click);
            // 
            // textOverwriteDisplayName
            // 
            this.textOverwriteDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textOverwriteDisplayName.Location = new Point(131, 114);
            this.textOverwriteDisplayName.Name = "textOverwriteDisplayName";
            this.textOverwriteDisplayName.ReadOnly = true;
            this.textOverwriteDisplayName.Size = new Size(579, 20);
            this.textOverwriteDisplayName.TabIndex = 91;
            this.textOverwriteDisplayName.TabStop = false;
            // 
            // labelOverwriteDisplayName
            // 
            this.labelOverwriteDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelOverwriteDisplayName.AutoSize = true;
            this.labelOverwriteDisplayName.Location = new Point(50, 117);
            this.labelOverwriteDisplayName.Name = "labelOverwriteDisplayName";
            this.labelOverwriteDisplayName.Size = new Size(75, 13);
            this.labelOverwriteDisplayName.TabIndex = 89;
            this.labelOverwriteDisplayName.Text = "Display Name:";
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonSave.Enabled = false;
            this.buttonSave.Image = Properties.Resources.diskette_32;
            this.buttonSave.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonSave.Location = new Point(716, 10);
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
            this.buttonRefresh.Image = Properties.Resources.refresh_24;
            this.buttonRefresh.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonRefresh.Location = new Point(626, 10);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new Size(84, 35);
            this.buttonRefresh.TabIndex = 86;
            this.buttonRefresh.Text = "&Refresh   ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new EventHandler(this.ButtonRefresh_Click);
            // 
            // textNewDisplayName
            // 
            this.textNewDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textNewDisplayName.Location = new Point(131, 65);
            this.textNewDisplayName.MaxLength = 64;
            this.textNewDisplayName.Name = "textNewDisplayName";
            this.textNewDisplayName.Size = new Size(579, 20);
            this.textNewDisplayName.TabIndex = 6;
            this.textNewDisplayName.TextChanged += new EventHandler(this.TextNewDisplayName_TextChanged);
            // 
            // labelNewDisplayName
            // 
            this.labelNewDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelNewDisplayName.AutoSize = true;
            this.labelNewDisplayName.Location = new Point(50, 68);
            this.labelNewDisplayName.Name = "labelNewDisplayName";
            this.labelNewDisplayName.Size = new Size(75, 13);
            this.labelNewDisplayName.TabIndex = 4;
            this.labelNewDisplayName.Text = "Display Name:";
            // 
            // radioStateOverwriteExisting
            // 
            this.radioStateOverwriteExisting.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.radioStateOverwriteExisting.AutoSize = true;
            this.radioStateOverwriteExisting.Location = new Point(6, 91);
            this.radioStateOverwriteExisting.Name = "radioStateOverwriteExisting";
            this.radioStateOverwriteExisting.Size = new Size(282, 17);
            this.radioStateOverwriteExisting.TabIndex = 2;
            this.radioStateOverwriteExisting.TabStop = true;
            this.radioStateOverwriteExisting.Text = "Overwrite an existing greeting on the voice mail system";
            this.radioStateOverwriteExisting.UseVisualStyleBackColor = true;
            this.radioStateOverwriteExisting.CheckedChanged += new EventHandler(this.RadioStateInConflict_CheckedChanged);
            // 
            // radioStateCreateNew
            // 
            this.radioStateCreateNew.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.radioStateCreateNew.AutoSize = true;
            this.radioStateCreateNew.Location = new Point(6, 42);
            this.radioStateCreateNew.Name = "radioStateCreateNew";
            this.radioStateCreateNew.Size = new Size(213, 17);
            this.radioStateCreateNew.TabIndex = 1;
            this.radioStateCreateNew.TabStop = true;
            this.radioStateCreateNew.Text = "Create as a new post greeting recording";
            this.radioStateCreateNew.UseVisualStyleBackColor = true;
            this.radioStateCreateNew.CheckedChanged += new EventHandler(this.RadioStateInConflict_CheckedChanged);
            // 
            // radioStateInConflict
            // 
            this.radioStateInConflict.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.radioStateInConflict.AutoSize = true;
            this.radioStateInConflict.Enabled = false;
            this.radioStateInConflict.Location = new Point(6, 19);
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
            this.dataGridView.Size = new Size(806, 254);
            this.dataGridView.TabIndex = 90;
            this.dataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.RowValidating += new DataGridViewCellCancelEventHandler(this.DataGridView_RowValidating);
            this.dataGridView.SelectionChanged += new EventHandler(this.DataGridView_SelectionChanged);
            // 
            // FormConflictResolutionPostGreetingRecordings
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.ClientSize = new Size(830, 584);
            this.Controls.Add(this.grpUpdateBox);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormConflictResolutionPostGreetingRecordings";
            this.Text = "ERROR";
            this.Load += new EventHandler(this.FormConflictResolutionPostGreetingRecordings_Load);
            this.Shown += new EventHandler(this.FormConflictResolutionPostGreetingRecordings_Shown);
            this.VisibleChanged += new EventHandler(this.FormConflictResolutionPostGreetingRecordings_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.grpUpdateBox, 0);
            this.grpUpdateBox.ResumeLayout(false);
            this.grpUpdateBox.PerformLayout();
            ((ISupportInitialize)this.dataGridView).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
