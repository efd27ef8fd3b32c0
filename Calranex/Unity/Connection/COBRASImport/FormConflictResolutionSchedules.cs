/*
 * Wizard page that lists each schedule picked for restore, checks its display name against the
 * destination's schedule sets, and makes the user settle every clash before the wizard moves on.
 * ReloadData runs BackgroundLoadData on a worker task while a modal splash pumps messages, filling
 * the shared _dataTable with one row per schedule in state Conflict, CreateNew or
 * OverwriteExisting. The grid binds to that table. Selecting a row fills the edit box, Save
 * renames a row once neither the local backup nor the destination reports a clash, and Select
 * points a row at an existing remote schedule. OKToProceed blocks while any row is in Conflict,
 * then writes the new-flags and overwrite mappings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Unity.Connection.COBRASImport.RestoreHelpers;
using Calranex.Utility;
using Debugger = System.Diagnostics.Debugger;

namespace Calranex.Unity.Connection.COBRASImport
{
	public class FormConflictResolutionSchedules : FrmWizardPageBase
	{
		/// <summary>
		/// Created lazily by Default and set back to null when the form closes, so the next access
		/// builds a new form instead of returning the closed one.
		/// </summary>
		private static FormConflictResolutionSchedules _defaultInstance;
		public static FormConflictResolutionSchedules Default
		{
			get
			{
				if (_defaultInstance == null)
				{
					_defaultInstance = new FormConflictResolutionSchedules();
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
		/// One row per selected schedule, with every column a string named after TableColumnNames;
		/// it is the grid's data source and the input to GetMappings.
		/// </summary>
		private DataTable _dataTable;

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
		/// NoMatch means no destination schedule set has the name, compared case-insensitively.
		/// FullMatch means one does and, in the two tenant restore modes, it belongs to the current
		/// tenant. Conflict covers a failed lookup or a match owned by another tenant.
		/// </summary>
		private enum MatchType
		{
			NoMatch,
			Conflict,
			FullMatch
		}

		/// <summary>
		/// Stored in a string column, so the rest of the code reads it back by comparing name text
		/// or by Enum.TryParse, never by number.
		/// </summary>
		private enum RowState
		{
			Conflict = 1,
			CreateNew,
			OverwriteExisting
		}

		/// <summary>
		/// Enum order sets the table's column order, which puts DisplayName at index 0;
		/// CellFormatting and the Cells[0] focus in OKToProceed rely on that.
		/// </summary>
		private enum TableColumnNames
		{
			DisplayName,
			Status,
			ScheduleState,
			ObjectId,
			RemoteObjectId,
			RemoteDisplayName
		}

		public FormConflictResolutionSchedules()
		{
			InitializeComponent();
			// A width of 0 sets no horizontal minimum, while the designed client height makes a
			// vertical scrollbar appear when the page is shrunk below it.
			AutoScrollMinSize = new Size(0, ClientSize.Height);
		}

		/// <summary>
		/// Builds one mapping per table row, pairing the backup id and name with the remote ones;
		/// CreateNew rows carry empty remote fields.
		/// </summary>
		public List<MappingObjectDetails> GetMappings()
		{
			var mappingObjectDetailsList = new List<MappingObjectDetails>();
			foreach (DataRow dr in _dataTable.Rows)
			{
				var mappingObjectDetails = new MappingObjectDetails();
				mappingObjectDetails.OldObjectId = dr[TableColumnNames.ObjectId.ToString()].ToString();
				mappingObjectDetails.OldObjectDescription = dr[TableColumnNames.DisplayName.ToString()].ToString();
				mappingObjectDetails.NewObjectId = dr[TableColumnNames.RemoteObjectId.ToString()].ToString();
				mappingObjectDetails.NewObjectDescription = dr[TableColumnNames.RemoteDisplayName.ToString()].ToString();
				mappingObjectDetailsList.Add(mappingObjectDetails);
			}
			return mappingObjectDetailsList;
		}

		/// <summary>
		/// The first call creates the table; later calls only clear its rows before the same column
		/// names are added.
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
			var columnNames = Enum.GetNames(typeof(TableColumnNames));
			foreach (var columnName in columnNames)
			{
				_dataTable.Columns.Add(columnName, typeof(string));
			}
		}

		/// <summary>
		/// Must run after the DataSource is set, because the grid generates its columns from the
		/// table and these lookups index them by name.
		/// </summary>
		private void UpdateGridDisplay()
		{
			dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Display Name";
			dataGridView.Columns[TableColumnNames.Status.ToString()].HeaderText = "Status";

			// hide the unused columns
			dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
			dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
			dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].Visible = false;
			dataGridView.Columns[TableColumnNames.ScheduleState.ToString()].Visible = false;

			dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;


			dataGridView.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(dataGridView.Font, FontStyle.Bold);
			dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);
			dataGridView.ForceResize();
		}

		private void ReloadData()
		{
			// temporarily disconnect the datasource as we will be about to delete all the rows in _dataTable on a background thread.
			dataGridView.DataSource = null;

			// The work starts from the splash's Shown handler, and Wait(50) with DoEvents keeps
			// the splash repainting its label until the task ends; closing it returns from
			// ShowDialog, so rebinding happens only after loading finishes.
			var oSplashScreen = new FrmSplashScreen();
			oSplashScreen.Shown += delegate
			{
				var bw = Task.Factory.StartNew(() => BackgroundLoadData(oSplashScreen));
				while (!bw.Wait(50))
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
		/// Runs on the worker task: it numbers schedules from 1 for the splash label and adds one
		/// grid row per schedule from the choose page, in that page's order.
		/// </summary>
		private void BackgroundLoadData(FrmSplashScreen pSplash)
		{
			int i = 0;
			string overwriteDescription;
			string connectionObjectId;
			string connectionDisplayName;
			_dataTable.Clear();
			foreach (var selectedSchedule in FormChooseSchedules.Default.GetSelectedSchedules())
			{
				i++;
				pSplash.SplashLabelText = "Schedule #" + i;
				var matchType = ConflictsInConnectionDatabase(selectedSchedule.DisplayName, out overwriteDescription,
					out connectionObjectId, out connectionDisplayName);
				AddScheduleToGrid(selectedSchedule.ObjectId, selectedSchedule.DisplayName, connectionObjectId, connectionDisplayName,
					overwriteDescription, matchType);
			}
		}

		/// <summary>
		/// Lowers both sides of the comparison so the match ignores case, and uses only the first
		/// returned row. A failed query yields Conflict with the logged error as its description,
		/// so the row has to be resolved before the wizard can continue.
		/// </summary>
		private MatchType ConflictsInConnectionDatabase(string pName, out string pMatchDescription,
			out string pOverwriteObjectId, out string pOverwriteDisplayName)
		{
			pOverwriteObjectId = "";
			pOverwriteDisplayName = "";
			pMatchDescription = "";
			string query;
			query = string.Format("Select ObjectId, DisplayName from vw_scheduleset WHERE fn_tolower(displayname)::varchar(64) = '{0}'",
				pName.QuerySafe().ToLower());
			DataTable dataTable;
			var result = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(query, out dataTable, false);
			if (!result.Successful)
			{
				pMatchDescription =
					"(error) checking for name conflict in ConflictsInConnectionDatabase on FormConflictResolutionSchedules.cs:" +
					result;
				if (Debugger.IsAttached) Debugger.Break();
				Logger.Log(pMatchDescription);
				return MatchType.Conflict;
			}
			if (dataTable.Rows.Count > 0)
			{
				pOverwriteDisplayName = dataTable.Rows[0]["DisplayName"].ToString();
				pOverwriteObjectId = dataTable.Rows[0]["ObjectId"].ToString();

				// In these modes a name match counts only when its tenant equals the current one;
				// a schedule set with the same name under another tenant returns Conflict.
				if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem)
				    || (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
				{
					var tenantObjectId = string.Empty;
					if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 0, 0, 0, 0) &
					    !GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0)) // for greater than or equal 10.0(1) but less than 10.5(2)
					{
						query =
							string.Format(
								"SELECT ObjectId from vw_tenant where attributeObjectId ='{0}' and attributeType=3",
								dataTable.Rows[0]["ObjectId"].ToString());
					}
					else
					{
						query =
							string.Format(
								"Select TenantObjectId from vw_scheduleset WHERE fn_tolower(displayname)::varchar(64) = '{0}'",
								pName.QuerySafe().ToLower());
					}
					// The older-version branch finds the tenant from the matched ObjectId, the
					// other branch by name, and both feed this single-value read.
					tenantObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(query, false);
					if (!GlobalItems.CurrentTenantObjectId.Equals(tenantObjectId))
					{
						return MatchType.Conflict;
					}
				}
				// The description stays empty on success, so the status of a FullMatch row reads
				// just "[OVERWRITE] ".
				return MatchType.FullMatch;
			}
			return MatchType.NoMatch;
		}

		/// <summary>
		/// Looks for another selected backup schedule with this name; excluding the row's own
		/// ObjectId means saving a row under its current name is not a clash.
		/// </summary>
		private bool ConflictsInAccessDatabase(string pDisplayName, string pExcludeObjectId, out string strError,
			out string strShortError)
		{
			strError = "";
			strShortError = "";
			if (
				DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(
					"SELECT DisplayName FROM Schedules WHERE Selected=true AND ObjectId <> ? AND DisplayName=?", true, "",
					pExcludeObjectId, pDisplayName).Length > 0)
			{
				strError = "The display name conflicts with another schedule set to be restored from backup";
				strShortError = "Display name of another schedule set to be restored";
				return true;
			}
			return false;
		}

		/// <summary>
		/// NoMatch becomes CreateNew, Conflict keeps the lookup's description in its status, and
		/// FullMatch becomes OverwriteExisting. An exception is logged and swallowed, which can
		/// leave a row partly filled.
		/// </summary>
		private void AddScheduleToGrid(string pObjectId, string pName, string pConnectionObjectId, string pConnectionDisplayName,
			string pOverwriteDescription, MatchType pMatchType)
		{
			try
			{
				var row = _dataTable.Rows.Add();
				row[TableColumnNames.DisplayName.ToString()] = pName;
				row[TableColumnNames.ObjectId.ToString()] = pObjectId;
				row[TableColumnNames.RemoteObjectId.ToString()] = pConnectionObjectId;
				row[TableColumnNames.RemoteDisplayName.ToString()] = pConnectionDisplayName;
				if (pMatchType == MatchType.NoMatch)
				{
					row[TableColumnNames.ScheduleState.ToString()] = RowState.CreateNew;
					row[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
				}
				else if (pMatchType == MatchType.Conflict)
				{
					row[TableColumnNames.ScheduleState.ToString()] = RowState.Conflict;
					row[TableColumnNames.Status.ToString()] = "[CONFLICT] " + pOverwriteDescription;
				}
				else
				{
					row[TableColumnNames.ScheduleState.ToString()] = RowState.OverwriteExisting;
					row[TableColumnNames.Status.ToString()] = "[OVERWRITE] " + pOverwriteDescription;
				}
			}
			catch (Exception ex)
			{
				Logger.Log("(error) adding schedule to grid, name=" + pName + "\r\nerror=" + ex.Message, true, true, false, false, true, false, false);
				if (Debugger.IsAttached) Debugger.Break();
			}
		}

		/// <summary>
		/// The parameters are positional, so their order must follow the placeholders: Selected,
		/// New, NewObjectId, the optional NewDisplayName, then the key. The row is keyed by
		/// ObjectId when one is given, otherwise by DisplayName, and null strings are sent as "".
		/// </summary>
		private void UpdateScheduleSelectedStatus(string pDisplayName, string pObjectId, string pVmObjectId,
			bool pIsNew, bool pIsSelected, string pNewDisplayName, bool pUpdate)
		{
			var parameters = new List<object> { pIsSelected, pIsNew, pVmObjectId ?? "" };
			var query = "UPDATE Schedules SET Selected=?, New=?, NewObjectId=?";
			if (pUpdate)
			{
				query += ", NewDisplayName=?";
				parameters.Add(pNewDisplayName ?? "");
			}
			if (string.IsNullOrEmpty(pObjectId))
			{
				query += " WHERE DisplayName=?";
				parameters.Add(pDisplayName ?? "");
			}
			else
			{
				query += " WHERE ObjectId=?";
				parameters.Add(pObjectId);
			}
			if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery(query, parameters.ToArray()))
			{
				Logger.Log("(error) executing update queiry in UpdateScheduleSelectedStatus on FormConflictResolutionSchedules.cs:" + query);
			}
		}

		/// <summary>
		/// An enabled Save button means unsaved edits. Yes runs Save and stays on the page if Save
		/// is still enabled afterwards; No reloads the row's values and drops the edit.
		/// </summary>
		public override bool OKToProceed()
		{
			if (buttonSave.Enabled)
			{
				var temp = MessageBox.Show(
					"There are unsaved edits - press 'NO' to discard the changes and move to the next page or press 'YES' to save the changes first",
					"Save Pending Changes?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (temp == DialogResult.Yes)
				{
					ButtonSave_Click(this, new EventArgs());
					if (buttonSave.Enabled)
					{
						return false;
					}
				}
				else
				{
					// Re-running the selection handler reloads the text boxes from the row, which
					// discards the typed name.
					DataGridView_SelectionChanged(this, new EventArgs());
					buttonSave.Enabled = false;
				}
			}
			// Go through rows looking for unresolved conflicts
			foreach (DataGridViewRow dr in dataGridView.Rows)
			{
				// Moves the grid to the first unresolved row before refusing, so the user sees
				// which one to fix.
				if (dr.Cells[TableColumnNames.ScheduleState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
				{
					dataGridView.CurrentCell = dr.Cells[0];
					MessageBox.Show("You must resolve all conflicts before proceeding");
					return false;
				}
			}

			// Every new flag is reset first, so a row that moved away from CreateNew since an
			// earlier pass does not keep its flag.
			const string updateQuery1 = "UPDATE Schedules SET new=false";
			DirectoryBackupDatabaseFunctions.ExecuteNonQuery(updateQuery1);

			const string updateQuery2 = "UPDATE Schedules SET new=true WHERE ObjectId=?";
			foreach (DataGridViewRow dr in dataGridView.Rows)
			{
				if (dr.Cells[TableColumnNames.ScheduleState.ToString()].Value.ToString().Equals(RowState.CreateNew.ToString()))
				{
					var objectId = dr.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString();
					DirectoryBackupDatabaseFunctions.ExecuteNonQuery(updateQuery2, objectId);
				}
			}

			// update mapped object Ids for selected Overwrite i.e. update mapping if it’s an overwrite
			var mappingOnly = false;
			// In this mode the overwrite helper is told to update the mapping only.
			if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
			{
				mappingOnly = true;
			}
			foreach (DataGridViewRow dr in dataGridView.Rows)
			{
				if (dr.Cells[TableColumnNames.ScheduleState.ToString()].Value.ToString().Equals(RowState.OverwriteExisting.ToString()))
				{
					var scheduleObjectId = dr.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString();
					var remoteScheduleObjectId = dr.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
					RestoreHelpers.Schedules.UpdateMappedObjectIdForSchedule(scheduleObjectId, remoteScheduleObjectId, mappingOnly);
				}
			}
			return true;
		}

		/// <summary>
		/// Emptying the table makes VisibleChanged reload when the page is shown again, picking up
		/// any change to the schedule selection.
		/// </summary>
		public override void ButtonPrevious_Click(object sender, EventArgs e)
		{
			_dataTable.Clear();
			base.ButtonPrevious_Click(sender, e);
		}

		private void FormConflictResolutionSchedules_Load(object sender, EventArgs e)
		{
			Logger.Log("Entering FormConflictResolutionSchedules");
			InitalizeDataTable();
		}

		private void ButtonSave_Click(object sender, EventArgs e)
		{
			// The data row is taken once and written in one edit: a changed name re-sorts the
			// grid, and CurrentRow then names another row.
			var row = ((DataRowView)dataGridView.CurrentRow.DataBoundItem).Row;
			string errorMessageDetailed;
			string errorMessageShort;
			string matchDescription;
			string overwriteObjectId;
			string overwriteDisplayName;

			// The order of checks is: blank name, then other selected backup schedules, then the
			// destination; only NoMatch is accepted, and overwriting an existing remote schedule
			// goes through Select instead.
			textNewDisplayName.Text = textNewDisplayName.Text.Trim();
			if (string.IsNullOrEmpty(textNewDisplayName.Text))
			{
				MessageBox.Show("Name cannot be blank");
				return;
			}

			if (ConflictsInAccessDatabase(textNewDisplayName.Text, _currentlySelectedObjectId, out errorMessageDetailed,
				out errorMessageShort))
			{
				MessageBox.Show("The name conflicts with another schedule set to be restored:" + errorMessageDetailed);
				return;
			}
			switch (ConflictsInConnectionDatabase(textNewDisplayName.Text, out matchDescription, out overwriteObjectId,
				out overwriteDisplayName))
			{
				case MatchType.NoMatch:
					{
						row.BeginEdit();
						// The remote fields are cleared because the row no longer targets an
						// existing schedule, so NewObjectId is written as "" below.
						row[TableColumnNames.RemoteObjectId.ToString()] = "";
						row[TableColumnNames.RemoteDisplayName.ToString()] = "";
						row[TableColumnNames.DisplayName.ToString()] = textNewDisplayName.Text;
						row[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
						row[TableColumnNames.ScheduleState.ToString()] = RowState.CreateNew;
						row.EndEdit();
						buttonSave.Enabled = false;
						// Refreshes the radio buttons and text boxes from the updated row and
						// leaves Save disabled.
						DataGridView_SelectionChanged(this, new EventArgs());

						UpdateScheduleSelectedStatus("", row[TableColumnNames.ObjectId.ToString()].ToString(),
							row[TableColumnNames.RemoteObjectId.ToString()].ToString(), true, true,
							textNewDisplayName.Text, true);
						break;
					}
				default:
					{
						MessageBox.Show("The name conflicts with another schedule in the Connection server:" + matchDescription);
						break;
					}
			}
		}

		/// <summary>
		/// ObjectId of the selected row, set on selection and passed to the backup clash check so
		/// the row is not compared with itself.
		/// </summary>
		private string _currentlySelectedObjectId;

		private void DataGridView_SelectionChanged(object sender, EventArgs e)
		{
			// DataSource is null while ReloadData is running, and the handler returns early then
			// so it does not read rows that are being replaced.
			if (dataGridView.SelectedRows.Count < 1)
			{
				return;
			}
			if (dataGridView.DataSource == null)
			{
				return;
			}
			buttonSave.Enabled = false;
			var dr = dataGridView.SelectedRows[0];
			_currentlySelectedObjectId = dr.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString();
			RowState state;
			var stateString = dr.Cells[TableColumnNames.ScheduleState.ToString()].Value.ToString();
			if (!Enum.TryParse(stateString, true, out state))
			{
				Logger.Log("(error) parsing state in dataGridView_SelectionChanged on FormConflictResolutionSchedules.cs:" + stateString,
					true, true, false, false, true, false, false);
				return;
			}
			switch (state)
			{
				case RowState.Conflict:
				case RowState.CreateNew:
					{
						if (state == RowState.Conflict)
						{
							radioStateInConflict.Checked = true;
						}
						else
						{
							radioStateCreateNew.Checked = true;
						}
						textNewDisplayName.Text = dr.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
						textOverwriteDisplayName.Text = "";
						break;
					}
				case RowState.OverwriteExisting:
					{
						radioStateOverwriteExisting.Checked = true;
						textOverwriteDisplayName.Text = dr.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
						textNewDisplayName.Text = "";
						break;
					}
				default:
					{
						Logger.Log("(error) invalid state encountered in dataGridView_SelectionChanged on FormConflictResolutionSchedules.cs:" +
						           stateString, true, true, false, false, true, false, false);
						return;
					}
			}
			// Setting the text boxes above fires TextChanged, which enables Save, so it is
			// disabled again to show that nothing is pending.
			buttonSave.Enabled = false;
		}

		private void FormConflictResolutionSchedules_VisibleChanged(object sender, EventArgs e)
		{
			if (!Visible)
			{
				return;
			}
			// Existing rows, and any edits in them, are kept; only Previous and Refresh empty the
			// table to force a reload.
			if (_dataTable.Rows.Count > 0)
			{
				return;
			}
			if (!FormChooseSchedules.Default.IsAtLeastOneItemSelectedForRestore())
			{
				return;
			}
			ReloadData();
		}

		private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			try
			{
				// Handling only column 0 colours each row once per pass: red for Conflict, yellow
				// for OverwriteExisting, green for all other states.
				if (e.ColumnIndex == 0)
				{
					var currentDataGridViewRow = dataGridView.Rows[e.RowIndex];
					if (currentDataGridViewRow.Cells[TableColumnNames.ScheduleState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
					{
						currentDataGridViewRow.DefaultCellStyle.BackColor = Color.Tomato;
					}
					else if (currentDataGridViewRow.Cells[TableColumnNames.ScheduleState.ToString()].Value.ToString().Equals(RowState.OverwriteExisting.ToString()))
					{
						currentDataGridViewRow.DefaultCellStyle.BackColor = Color.Yellow;
					}
					else
					{
						currentDataGridViewRow.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		private void ButtonRefresh_Click(object sender, EventArgs e)
		{
			// Discards every choice made on this page and repeats the destination lookup for each
			// selected schedule.
			_dataTable.Clear();
			ReloadData();
		}

		private void UpdateObjectInputControls()
		{
			// The name box is editable only for CreateNew and Select is usable only for
			// OverwriteExisting; choosing CreateNew copies the row's name into the box, which
			// enables Save through TextChanged.
			textNewDisplayName.Enabled = radioStateCreateNew.Checked;
			buttonSelectItemToOverwrite.Enabled = radioStateOverwriteExisting.Checked;
			if (radioStateCreateNew.Checked)
			{
				if (dataGridView.CurrentRow == null)
				{
					return;
				}
				textNewDisplayName.Text = dataGridView.CurrentRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
			}
		}

		/// <summary>
		/// All three radio buttons share this handler.
		/// </summary>
		private void RadioStateInConflict_CheckedChanged(object sender, EventArgs e)
		{
			UpdateObjectInputControls();
		}

		private void ButtonSelectItemToOverwrite_Click(object sender, EventArgs e)
		{
			// On OK the choice is written only to the grid cells; the backup database is updated
			// later by OKToProceed. For example, a target named Weekday with access id 1234 gives
			// the status "[OVERWRITE] Weekday x1234".
			using (var dlg = new FrmSelectObjectFromConnection(SearchObjectType.Schedule))
			{
				if (dlg.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
				string brief = string.Format("[OVERWRITE] {0}", dlg.TargetDisplayName);
				if (!string.IsNullOrEmpty(dlg.TargetDtmfAccessId))
				{
					brief += " x" + dlg.TargetDtmfAccessId;
				}
				dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = dlg.TargetObjectId;
				dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = dlg.TargetDisplayName;
				dataGridView.CurrentRow.Cells[TableColumnNames.Status.ToString()].Value = brief;
				dataGridView.CurrentRow.Cells[TableColumnNames.ScheduleState.ToString()].Value = RowState.OverwriteExisting;
				DataGridView_SelectionChanged(this, new EventArgs());
			}
		}

		private void TextNewDisplayName_TextChanged(object sender, EventArgs e)
		{
			// Any text change, including one set by code, counts as a pending edit.
			buttonSave.Enabled = true;
		}

		private void DataGridView_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
		{
			// The prompt appears only when the grid has focus and an edit is pending; answering
			// Yes cancels the row move.
			if (!dataGridView.ContainsFocus | !buttonSave.Enabled)
			{
				return;
			}
			var temp = MessageBox.Show(
				"There are unsaved edits pending.  Press 'yes' to abandon the row move so you can save these or press 'no' to discard the edits and move rows",
				"Save Pending Edits?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (temp == DialogResult.Yes)
			{
				e.Cancel = true;
			}
		}

		private void FormConflictResolutionSchedules_Shown(object sender, EventArgs e)
		{
			buttonSave.Enabled = false;

			// With no schedule selected for restore, the page skips itself by moving straight to
			// the next one.
			if (!FormChooseSchedules.Default.IsAtLeastOneItemSelectedForRestore())
			{
				ButtonNext_Click(this, new EventArgs());
			}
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
		/// Sets up the grid as read-only with a single full-row selection, so rows change only
		/// through the edit box and Select below it.
		/// </summary>
		private void InitializeComponent()
		{
			grpUpdateBox = new GroupBox();
			buttonSelectItemToOverwrite = new Button();
			textOverwriteDisplayName = new TextBox();
			labelOverwriteDisplayName = new Label();
			buttonSave = new Button();
			buttonRefresh = new Button();
			textNewDisplayName = new TextBox();
			labelNewDisplayName = new Label();
			radioStateOverwriteExisting = new RadioButton();
			radioStateCreateNew = new RadioButton();
			radioStateInConflict = new RadioButton();
			dataGridView = new CustomDataGridView();
			grpUpdateBox.SuspendLayout();
			((ISupportInitialize)dataGridView).BeginInit();
			SuspendLayout();
			// 
			// grpUpdateBox
			// 
			grpUpdateBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			grpUpdateBox.Controls.Add(buttonSelectItemToOverwrite);
			grpUpdateBox.Controls.Add(textOverwriteDisplayName);
			grpUpdateBox.Controls.Add(labelOverwriteDisplayName);
			grpUpdateBox.Controls.Add(buttonSave);
			grpUpdateBox.Controls.Add(buttonRefresh);
			grpUpdateBox.Controls.Add(textNewDisplayName);
			grpUpdateBox.Controls.Add(labelNewDisplayName);
			grpUpdateBox.Controls.Add(radioStateOverwriteExisting);
			grpUpdateBox.Controls.Add(radioStateCreateNew);
			grpUpdateBox.Controls.Add(radioStateInConflict);
			grpUpdateBox.Location = new Point(12, 380);
			grpUpdateBox.Name = "grpUpdateBox";
			grpUpdateBox.Size = new Size(806, 146);
			grpUpdateBox.TabIndex = 91;
			grpUpdateBox.TabStop = false;
			grpUpdateBox.Text = "Update";
			// 
			// buttonSelectItemToOverwrite
			// 
			buttonSelectItemToOverwrite.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonSelectItemToOverwrite.Image = Properties.Resources.binoculars_32;
			buttonSelectItemToOverwrite.ImageAlign = ContentAlignment.MiddleRight;
			buttonSelectItemToOverwrite.Location = new Point(716, 105);
			buttonSelectItemToOverwrite.Name = "buttonSelectItemToOverwrite";
			buttonSelectItemToOverwrite.Size = new Size(84, 35);
			buttonSelectItemToOverwrite.TabIndex = 94;
			buttonSelectItemToOverwrite.Text = "Select      ";
			buttonSelectItemToOverwrite.UseVisualStyleBackColor = true;
			buttonSelectItemToOverwrite.Click += ButtonSelectItemToOverwrite_Click;
			// 
			// textOverwriteDisplayName
			// 
			textOverwriteDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			textOverwriteDisplayName.Location = new Point(131, 113);
			textOverwriteDisplayName.Name = "textOverwriteDisplayName";
			textOverwriteDisplayName.ReadOnly = true;
			textOverwriteDisplayName.Size = new Size(579, 20);
			textOverwriteDisplayName.TabIndex = 91;
			textOverwriteDisplayName.TabStop = false;
			// 
			// labelOverwriteDisplayName
			// 
			labelOverwriteDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			labelOverwriteDisplayName.AutoSize = true;
			labelOverwriteDisplayName.Location = new Point(50, 116);
			labelOverwriteDisplayName.Name = "labelOverwriteDisplayName";
			labelOverwriteDisplayName.Size = new Size(75, 13);
			labelOverwriteDisplayName.TabIndex = 89;
			labelOverwriteDisplayName.Text = "Display Name:";
			// 
			// buttonSave
			// 
			buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonSave.Enabled = false;
			buttonSave.Image = Properties.Resources.diskette_32;
			buttonSave.ImageAlign = ContentAlignment.MiddleRight;
			buttonSave.Location = new Point(716, 9);
			buttonSave.Name = "buttonSave";
			buttonSave.Size = new Size(84, 35);
			buttonSave.TabIndex = 87;
			buttonSave.Text = "&Save    ";
			buttonSave.UseVisualStyleBackColor = true;
			buttonSave.Click += ButtonSave_Click;
			// 
			// buttonRefresh
			// 
			buttonRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonRefresh.Image = Properties.Resources.refresh_24;
			buttonRefresh.ImageAlign = ContentAlignment.MiddleRight;
			buttonRefresh.Location = new Point(626, 9);
			buttonRefresh.Name = "buttonRefresh";
			buttonRefresh.Size = new Size(84, 35);
			buttonRefresh.TabIndex = 86;
			buttonRefresh.Text = "&Refresh   ";
			buttonRefresh.UseVisualStyleBackColor = true;
			buttonRefresh.Click += ButtonRefresh_Click;
			// 
			// textNewDisplayName
			// 
			textNewDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			textNewDisplayName.Location = new Point(131, 64);
			textNewDisplayName.MaxLength = 64;
			textNewDisplayName.Name = "textNewDisplayName";
			textNewDisplayName.Size = new Size(579, 20);
			textNewDisplayName.TabIndex = 6;
			textNewDisplayName.TextChanged += TextNewDisplayName_TextChanged;
			// 
			// labelNewDisplayName
			// 
			labelNewDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			labelNewDisplayName.AutoSize = true;
			labelNewDisplayName.Location = new Point(50, 67);
			labelNewDisplayName.Name = "labelNewDisplayName";
			labelNewDisplayName.Size = new Size(75, 13);
			labelNewDisplayName.TabIndex = 4;
			labelNewDisplayName.Text = "Display Name:";
			// 
			// radioStateOverwriteExisting
			// 
			radioStateOverwriteExisting.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			radioStateOverwriteExisting.AutoSize = true;
			radioStateOverwriteExisting.Location = new Point(6, 90);
			radioStateOverwriteExisting.Name = "radioStateOverwriteExisting";
			radioStateOverwriteExisting.Size = new Size(287, 17);
			radioStateOverwriteExisting.TabIndex = 2;
			radioStateOverwriteExisting.TabStop = true;
			radioStateOverwriteExisting.Text = "Overwrite an existing schedule on the voice mail system";
			radioStateOverwriteExisting.UseVisualStyleBackColor = true;
			radioStateOverwriteExisting.CheckedChanged += RadioStateInConflict_CheckedChanged;
			// 
			// radioStateCreateNew
			// 
			radioStateCreateNew.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			radioStateCreateNew.AutoSize = true;
			radioStateCreateNew.Location = new Point(6, 41);
			radioStateCreateNew.Name = "radioStateCreateNew";
			radioStateCreateNew.Size = new Size(148, 17);
			radioStateCreateNew.TabIndex = 1;
			radioStateCreateNew.TabStop = true;
			radioStateCreateNew.Text = "Create as a new schedule";
			radioStateCreateNew.UseVisualStyleBackColor = true;
			radioStateCreateNew.CheckedChanged += RadioStateInConflict_CheckedChanged;
			// 
			// radioStateInConflict
			// 
			radioStateInConflict.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			radioStateInConflict.AutoSize = true;
			radioStateInConflict.Enabled = false;
			radioStateInConflict.Location = new Point(6, 18);
			radioStateInConflict.Name = "radioStateInConflict";
			radioStateInConflict.Size = new Size(195, 17);
			radioStateInConflict.TabIndex = 0;
			radioStateInConflict.TabStop = true;
			radioStateInConflict.Text = "In conflict (must resolve to continue)";
			radioStateInConflict.UseVisualStyleBackColor = true;
			radioStateInConflict.CheckedChanged += RadioStateInConflict_CheckedChanged;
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
			dataGridView.Size = new Size(806, 255);
			dataGridView.TabIndex = 90;
			dataGridView.CellFormatting += DataGridView_CellFormatting;
			dataGridView.RowValidating += DataGridView_RowValidating;
			dataGridView.SelectionChanged += DataGridView_SelectionChanged;
			// 
			// FormConflictResolutionSchedules
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			ClientSize = new Size(830, 584);
			Controls.Add(grpUpdateBox);
			Controls.Add(dataGridView);
			Name = "FormConflictResolutionSchedules";
			Text = "ERROR";
			Load += FormConflictResolutionSchedules_Load;
			Shown += FormConflictResolutionSchedules_Shown;
			VisibleChanged += FormConflictResolutionSchedules_VisibleChanged;
			Controls.SetChildIndex(dataGridView, 0);
			Controls.SetChildIndex(grpUpdateBox, 0);
			grpUpdateBox.ResumeLayout(false);
			grpUpdateBox.PerformLayout();
			((ISupportInitialize)dataGridView).EndInit();
			ResumeLayout(false);
		}
	}
}
