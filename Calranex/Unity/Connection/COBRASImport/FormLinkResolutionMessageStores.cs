/*
 * Pairs each mail store used by the selected subscribers in the backup database with a message
 * store on the destination Connection server, then writes the chosen pairs back to the backup
 * database. When the page becomes visible with an empty table and the count query finds matches,
 * ReloadData runs BackgroundLoadData on a task behind a modal splash screen, and
 * AddMailstoreToGrid prefills each row where it can. The user maps the remaining rows by
 * double-clicking, or copies one row's mapping to every empty row. OKToProceed refuses to continue
 * while any row lacks a remote id, then runs BackgroundUpdateOfBackupDb behind a splash screen.
 * The shared _dataTable backs the grid and is the state every step reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport {
	public partial class FormLinkResolutionMessageStores :FrmWizardPageBase
	{
		/// <summary>
		/// Lazily created shared instance; the FormClosed handler resets it, so the next Default
		/// access builds a new form instead of returning a closed one.
		/// </summary>
		private static FormLinkResolutionMessageStores _defaultInstance;

		public static FormLinkResolutionMessageStores Default
		{
			get
			{
				if (_defaultInstance == null) {
					_defaultInstance = new FormLinkResolutionMessageStores();
					_defaultInstance.FormClosed += DefaultInstance_FormClosed;
				}

				return _defaultInstance;
			}
		}

		static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
		{
			_defaultInstance = null;
		}

		/// <summary>
		/// These names are also the DataTable column names and, through data binding, the grid
		/// column names. InitalizeDataTable adds them in this order.
		/// </summary>
		private enum TableColumnNames
		{
			DisplayName,
			ObjectId,
			RemoteObjectId,
			RemoteDisplayName
		}

		/// <summary>
		/// Backs the grid. It is created on Load, cleared on Previous and Refresh, and filled by
		/// AddMailstoreToGrid.
		/// </summary>
		private DataTable _dataTable;


		/// <summary>
		/// Set when loading finishes or is skipped; the Shown handler spins until it becomes true.
		/// </summary>
		private bool _formLoaded;

		public FormLinkResolutionMessageStores()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Old values come from the backup database and new values from the destination. A row left
		/// unmapped yields an empty NewObjectId and the description "[UNMAPPED]".
		/// </summary>
		public List<MappingObjectDetails> GetMappings()
		{
			var oDetails = new List<MappingObjectDetails>();

			foreach (DataRow oRow in _dataTable.Rows) {
				var oMappingDetails = new MappingObjectDetails();
				oMappingDetails.OldObjectId = oRow[TableColumnNames.ObjectId.ToString()].ToString();
				oMappingDetails.OldObjectDescription = oRow[TableColumnNames.DisplayName.ToString()].ToString();
				oMappingDetails.NewObjectId = oRow[TableColumnNames.RemoteObjectId.ToString()].ToString();
				oMappingDetails.NewObjectDescription = oRow[TableColumnNames.RemoteDisplayName.ToString()].ToString();
				oDetails.Add(oMappingDetails);
			}

			return oDetails;
		}

		/// <summary>
		/// Builds one string column per enum name. CaseSensitive false makes string comparisons
		/// inside the table ignore case.
		/// </summary>
		private void InitalizeDataTable()
		{
			if (_dataTable == null) {
				_dataTable = new DataTable();
			} else {
				_dataTable.Clear();
			}

			_dataTable.CaseSensitive = false;


			foreach (var oColName in Enum.GetNames(typeof (TableColumnNames))) {
				_dataTable.Columns.Add(oColName, typeof (String));
			}
		}

		private void UpdateGridDisplay()
		{
			dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up Message Store Name";
			dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing Message Store on Connection";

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
		/// The DataSource is detached while the background task fills _dataTable off the UI thread.
		/// The splash's Shown handler starts the load, pumps messages every 50 ms until it ends and
		/// then closes the splash, so ShowDialog returns only after loading is done.
		/// </summary>
		private void ReloadData()
		{
			dataGridView.DataSource = null;


			var oSplashScreen = new FrmSplashScreen();
			oSplashScreen.Shown += (a, e) => {
				var oT1 = Task.Factory.StartNew(BackgroundLoadData);
				while (!oT1.Wait(50)) {
					Application.DoEvents();
				}
				oSplashScreen.Close();
			};

			oSplashScreen.ShowDialog(this);

			dataGridView.DataSource = _dataTable;


			UpdateGridDisplay();
		}


		private void BackgroundLoadData()
		{
			_dataTable.Clear();

			// Lists mail stores used by at least one selected subscriber. GROUP BY collapses
			// duplicates when several subscribers share a store.
			var oSqlQuery = "SELECT CUC_Mailstores.DisplayName, CUC_Mailstores.ObjectID " +
			                "FROM CUC_Mailstores " +
			                "INNER JOIN Subscribers ON CUC_Mailstores.ObjectID=Subscribers.MailstoreObjectID " +
			                "WHERE Subscribers.Selected = TRUE";

			// In these restore modes only new subscribers count. LinksToBeResolved applies the
			// same filter, so its count and this list agree on whether there is anything to show.
			if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
			    GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
			    GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
			    GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
				oSqlQuery = oSqlQuery + " AND Subscribers.New=true";
			}

			oSqlQuery = oSqlQuery + " GROUP BY CUC_Mailstores.DisplayName, CUC_Mailstores.ObjectID";

			OleDbDataReader oDataReader;

			var oFetch = DirectoryBackupDatabaseFunctions.FillDataReader(oSqlQuery, out oDataReader);

			// A failed fetch is only logged. The table stays empty and _formLoaded is still set,
			// so the Shown handler moves past the page.
			if (!oFetch.Successful) {
				Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionMessageStores:" + oFetch.ToString(), true);
			} else {
				while (oDataReader.Read()) {
					AddMailstoreToGrid(oDataReader["ObjectId"].ToString(), oDataReader["DisplayName"].ToString());
				}
			}

			_formLoaded = true;
		}

		/// <summary>
		/// This function returns True if this form is neccessary.
		/// </summary>
		/// <returns></returns>
		private Boolean LinksToBeResolved()
		{
			// There is no GROUP BY, so this counts joined subscriber rows rather than distinct
			// stores; only whether the count is above zero matters.
			var oSqlQuery = "SELECT COUNT(*) " +
			                "FROM CUC_Mailstores " +
			                "INNER JOIN Subscribers ON CUC_Mailstores.ObjectID=Subscribers.MailstoreObjectID " +
			                "WHERE Subscribers.Selected = TRUE";

			if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
			    GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
			    GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
			    GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
				oSqlQuery = oSqlQuery + " AND Subscribers.New=true";
			}

			var oResult = DirectoryBackupDatabaseFunctions.GetCount(oSqlQuery);

			return oResult > 0;
		}

		/// <summary>
		/// Fills the remote columns in priority order: an explicit pair passed by the caller, then
		/// a mapping saved on a previous run, then a destination store whose lowercased name equals
		/// this one. If none applies, the row stays "[UNMAPPED]" with an empty remote id.
		/// </summary>
		private void AddMailstoreToGrid(string pObjectId, string pDisplayName,
			string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "")
		{
			var oRow = _dataTable.Rows.Add();
			oRow[TableColumnNames.DisplayName.ToString()] = pDisplayName;
			oRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
			oRow[TableColumnNames.RemoteObjectId.ToString()] = "";
			oRow[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

			if (!String.IsNullOrEmpty(pSingleConnectionObjectId)) {
				oRow[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
				oRow[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
				return;
			}

			//See if it was mapped on a previous run.
			String sRemoteObjectId;
			String sRemoteAlias;
			String sRemoteDisplayName;

			var sSuccess = DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, UnityObjectType.Mailstore, out sRemoteObjectId, out sRemoteAlias, out sRemoteDisplayName);
			if (sSuccess) {
				oRow[TableColumnNames.RemoteObjectId.ToString()] = sRemoteObjectId;
				oRow[TableColumnNames.RemoteDisplayName.ToString()] = sRemoteAlias;
				return;
			}

			// Both sides are lowercased, so backup "Store A" matches destination "STORE a".
			// QuerySafe is applied before the name is placed in the SQL text.
			var oSql = string.Format("SELECT ObjectId from vw_MailboxStoreMap WHERE fn_tolower(DisplayName)::varchar(64)='{0}'", pDisplayName.QuerySafe().ToLower());

			sRemoteObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(oSql);
			if (!String.IsNullOrEmpty(sRemoteObjectId)) {
				oRow[TableColumnNames.RemoteObjectId.ToString()] = sRemoteObjectId;
				oRow[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
			}
		}

		/// <summary>
		/// Moves the current cell to the first row without a remote id so the user can see it. Once
		/// every row is mapped, it writes them all and returns true.
		/// </summary>
		public override bool OKToProceed()
		{
			foreach (DataGridViewRow oRow in dataGridView.Rows) {
				if (String.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString())) {
					dataGridView.CurrentCell = oRow.Cells[0];
					MessageBox.Show("You must provide mappings for all rows before continuing");
					return false;
				}
			}

			var oSplashScreen = new FrmSplashScreen();
			oSplashScreen.SplashLabelText = "Updating Data";
			UseWaitCursor = true;

			oSplashScreen.Shown += (a, e) => {
				var oT1 = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);
				while (!oT1.Wait(50)) {
					Application.DoEvents();
				}
				oSplashScreen.Close();
				UseWaitCursor = false;
			};

			oSplashScreen.ShowDialog(this);

			return true;
		}

		/// <summary>
		/// Runs one UPDATE per row. The positional ? parameters take the new id first and the
		/// backup id second, matching their order in the statement.
		/// </summary>
		private void BackgroundUpdateOfBackupDb()
		{
			var oSqlQuery = "UPDATE CUC_Mailstores SET NewObjectId=? WHERE ObjectId=?";

			foreach (DataRow oRow in _dataTable.Rows) {
				DirectoryBackupDatabaseFunctions.ExecuteNonQuery(oSqlQuery,
				                                                  oRow[TableColumnNames.RemoteObjectId.ToString()].ToString(),
				                                                  oRow[TableColumnNames.ObjectId.ToString()].ToString());
			}
		}

		public override void ButtonPrevious_Click(object sender, EventArgs e)
		{
			//This resets the grid on going back so that it's recalculated next time
			_dataTable.Clear();

			base.ButtonPrevious_Click(sender, e);
		}

		#region "Events"

		private void FormLinkResolutionMessageStores_Load(object sender, EventArgs e)
		{
			Logger.Log("Entering FormLinkResolutionMessageStores");
			InitalizeDataTable();
		}

		/// <summary>
		/// The table is emptied before reloading so the grid is rebuilt from fresh queries.
		/// </summary>
		private void ButtonRefresh_Click(object sender, EventArgs e)
		{
			_dataTable.Clear();
			ReloadData();
		}

		/// <summary>
		/// Copies the current row's mapping into every row whose remote id is empty; rows that are
		/// already mapped keep their values.
		/// </summary>
		private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
		{
			if (dataGridView.CurrentRow == null) {
				if (Debugger.IsAttached) {
					Debugger.Break();
				}

				return;
			}

			var sRemoteObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
			var sRemoteDisplayName = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();

			foreach (DataGridViewRow oRow in dataGridView.Rows) {
				if (string.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString())) {
					oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = sRemoteObjectId;
					oRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = sRemoteDisplayName;
					// Calls the formatting handler directly for column 0 so the row's colour
					// updates at once.
					DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, oRow.Index, null, null, null));
				}
			}
		}

		/// <summary>
		/// Loads only the first time the page becomes visible with an empty table. If there is
		/// nothing to resolve, no load runs, but _formLoaded is still set so Shown stops waiting.
		/// </summary>
		private void FormLinkResolutionMessageStores_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible == false) {
				return;
			}

			if (_dataTable.Rows.Count > 0) {
				return;
			}

			if (LinksToBeResolved()) {
				ReloadData();
			}

			_formLoaded = true;
		}

		private void FormLinkResolutionMessageStores_Shown(object sender, EventArgs e)
		{
			//Opening this form can take a while to load data so we block here
			while (_formLoaded == false) {
				System.Threading.Thread.Sleep(50);
				Application.DoEvents();
			}

			// With nothing to map, the page skips itself by acting as if Next was clicked.
			if (_dataTable.Rows.Count == 0) {
				ButtonNext_Click(this, new EventArgs());
			}
		}

		/// <summary>
		/// Acts only on column 0, so each row's colour is set once: tomato when the remote name is
		/// "[UNMAPPED]", green otherwise. Any exception, such as a null cell value, is written to
		/// the console.
		/// </summary>
		private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			try {
				if (e.ColumnIndex == 0) {
					var r = dataGridView.Rows[e.RowIndex];

					if (r.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]")) {
						r.DefaultCellStyle.BackColor = Color.Tomato;
					} else {
						r.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
					}
				}
			} catch (Exception ex) {
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// Writes the chosen target into the current row and enables the copy button. Cancelling
		/// the picker leaves the row unchanged.
		/// </summary>
		private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			using (var frm = new FrmSelectObjectFromConnection(SearchObjectType.MessageStore)) {
				if (frm.ShowDialog() == DialogResult.Cancel) {
					return;
				}

				dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = frm.TargetObjectId;
				dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = frm.TargetDisplayName;

				buttonCopyToAllUnmappedRows.Enabled = true;
			}
		}

		/// <summary>
		/// The copy button is enabled only when the selected row has a remote id. The DataSource
		/// check skips selection events while ReloadData has the grid unbound.
		/// </summary>
		private void DataGridView_SelectionChanged(object sender, EventArgs e)
		{
			if (dataGridView.SelectedRows.Count < 1) {
				return;
			}

			if (dataGridView.DataSource == null) {
				return;
			}
			var oRow = dataGridView.SelectedRows[0];
			buttonCopyToAllUnmappedRows.Enabled = !String.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
		}

		#endregion
	}
}
