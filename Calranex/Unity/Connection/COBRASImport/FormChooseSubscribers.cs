using System;
using System.Collections.Generic;
using System.Linq;
using System.CodeDom.Compiler;
using Microsoft.VisualBasic.FileIO;
using System.IO;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Data;
using Microsoft.VisualBasic;
using System.Drawing;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
	public class FormChooseSubscribers : FrmWizardPageBase
	{
#pragma warning disable 1591

		/// <summary>
		/// Created on first use. FormClosed clears the field so the next call builds a new form
		/// instead of returning the closed one.
		/// </summary>
		public static FormChooseSubscribers Default {
			get {
				if (_defaultInstance == null) {
					_defaultInstance = new FormChooseSubscribers();
					_defaultInstance.FormClosed += DefaultInstance_FormClosed;
				}
				return _defaultInstance;
			}
		}

		private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
		{
			_defaultInstance = null;
		}

		private static FormChooseSubscribers _defaultInstance;

		private IContainer components;
		internal ComboBox comboObjectList;
		internal Label labelExtRangeTo;
		internal TextBox textExtHigh;
		internal TextBox textExtLow;
		internal CheckBox checkSelectAll;
		internal TextBox textObjectID;
		internal Button buttonSelect;
		internal TextBox textGeneric;
		internal Button buttonAddRowsToGrid;
		internal ComboBox comboObjectSelectionType;
		internal Label lblRowsInGrid;
		internal OpenFileDialog OpenFileDialog1;
		private CustomDataGridView dataGridView;

		private delegate void BindGridToDataSourceDelegate();

		/// <summary>
		/// Object ids of rows added through AddUserToGrid. The range and CSV paths clear it before
		/// they fill the grid.
		/// </summary>
		private readonly List<string> _objectIdList = new List<string>();
		/// <summary>
		/// Backs the grid in every path, not only CSV. The query path replaces it with the fetched
		/// table.
		/// </summary>
		private DataTable _dataTableCsv = new DataTable();

		/// <summary>
		/// Closing a form shown with ShowDialog hides it without disposing it, so this single
		/// instance can be shown again for each search.
		/// </summary>
		private readonly FrmSplashScreen _splashScreen = new FrmSplashScreen();

#pragma warning restore 1591

		/// <summary>
		/// constructor for this form
		/// </summary>
		public FormChooseSubscribers()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns a list of Added users that are checked in the grid as selected
		/// </summary>
		/// <returns></returns>
		public List<UserObjectDetails> GetSelectedUsers()
		{
			List<UserObjectDetails> selectedUsers = new List<UserObjectDetails>();
			foreach (DataGridViewRow row in dataGridView.Rows) {
				// Only a boxed true counts as ticked.
				if (row.Cells["selected"].Value.Equals(true)) {
					UserObjectDetails thisUser = new UserObjectDetails();
					// Grid column lookups by name ignore case, so these names match both the
					// lower-case columns of the CSV table and the mixed-case query columns. DBNull
					// values come out of ToString as empty strings.
					thisUser.Alias = row.Cells["Alias"].Value.ToString();
					thisUser.ObjectId = row.Cells["ObjectId"].Value.ToString();
					thisUser.CallHandlerObjectId = row.Cells["CallHandlerObjectId"].Value.ToString();
					thisUser.DisplayName = row.Cells["DisplayName"].Value.ToString();
					thisUser.FirstName = row.Cells["FirstName"].Value.ToString();
					thisUser.LastName = row.Cells["LastName"].Value.ToString();
					thisUser.Extension = row.Cells["DTMFAccessId"].Value.ToString();
					thisUser.IsTemplate = row.Cells["IsTemplate"].Value.ToString().ToBool();
					selectedUsers.Add(thisUser);
				}
			}
			return selectedUsers;
		}

		/// <summary>
		/// Checks if any user is selected by the user for restore actions.
		/// </summary>
		/// <returns>Returns true if at least one user is selected in the UI for restore actions</returns>
		public bool IsAtLeastOneItemSelectedForRestore()
		{
			// Returns false for an empty grid.
			return dataGridView.Rows.Cast<DataGridViewRow>().Any(oRow => oRow.Cells["selected"].Value.Equals(true));
		}

		/// <summary>
		/// Check if at least one user which is not a template is selected for restore action.
		/// </summary>
		/// <returns></returns>
		public bool IsAtLeastOneSubscriberSelectedForRestore()
		{
			// A row counts as a non-template user only when its IsTemplate cell holds a boxed
			// false.
			return dataGridView.Rows.Cast<DataGridViewRow>().Where(oRow => oRow.Cells["selected"].Value.Equals(true)).Any(oRow => oRow.Cells["IsTemplate"].Value.Equals(false));
		}

		/// <summary>
		/// Check whether video greetings are there in cuc_message table
		/// and if so then check whether any video service present in database or not
		/// If not present, leave a message for that in the log file
		/// </summary>
		public void CheckVideoServiceEntry()
		{
			DataTable dtData;
			DbFetchResult result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT MediaServerPrimaryHostName , UserName FROM CUC_MediaServer", out dtData, false);
			if (!result.Successful) {
				Logger.Log("(error) Error querying database for video service entry returned from search in CheckVideoServiceEntry on FormChooseSubscribers:\nError=" + result.ErrorDetails, true);
				if (dtData != null) {
					dtData.Dispose();
				}
				return;
			}
			if (dtData.Rows.Count == 0) {
				Logger.Log("        No Video Service found", true);
				return;
			}
			DataRow row = dtData.Rows[0];
			MessageBox.Show("Video service found in backup with following configuration :-" + "\nVideo Server - " + row["MediaServerPrimaryHostName"].ToString() + "\nUser Name - " + row["UserName"].ToString() + "\nFor backup of your video greetings you need to configure the video service with the same video server and user name. " + "After completion of import process assign that video service to the user who has video greetings.", "Video Service Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Loading of Form CHOOSE SUBSCRIBERS
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FormChooseSubscribers_Load(object sender, EventArgs e)
		{
			Logger.Log("Entering FormChooseSubscribers", true);
			ReloadData();
			// Tenant modes fill the grid at once. ReloadData has just set the selection to All
			// users, so this loads every user without any input.
			if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone) {
				ButtonAddUsersToGrid_Click(sender, e);
			}
		}

		/// <summary>
		/// Methos selects one combo box item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ComboSubscriberSelectionType_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateInputOptions();
		}

		/// <summary>
		/// This triggers when user clicks in the grid and implements the logic to mark and unmark rows when user clicks it.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DataGridViewUsers_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			//Only manage check or uncheck of a row to be processed when user single clicks on the first column i.e selected column in the grid.
			if (e.ColumnIndex == 0 && e.RowIndex >= 0) {
				// Equals(true) reads any value that is not a boxed true, such as DBNull, as
				// unticked, so the first click ticks it. Column 0 is "selected" because that
				// column comes first in both the built table and the fetched table.
				dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
			}
		}

		/// <summary>
		/// This triggers when user clicks in the grid and implements the logic to mark and unmark rows when user clicks it.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DataGridViewUsers_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			//Toggle check or uncheck of a row to be processed when user double clicks on any cell of the row.
			if (e != null && e.RowIndex >= 0) {
				dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
			}
		}

		/// <summary>
		/// Fires when user clicks select or unselect all checkbox to select or deselect all users for migration.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CheckSelectAll_CheckedChanged(object sender, EventArgs e)
		{
			SetCheckBoxForAllUsers(checkSelectAll.Checked);
		}

		/// <summary>
		/// Fires when tries to select one or more subscribers to migrate
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonSelect_Click(object sender, EventArgs e)
		{
			switch (comboObjectSelectionType.Text.ToLower()) {
				case "users in this public distribution list":
					// Backup modes pick the list from the backup database. That dialog reports a
					// cancel through CancelHit, while the live dialog reports it through
					// DialogResult.
					if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
						using (FrmSelectObjectFromBackupDatabase frm2 = new FrmSelectObjectFromBackupDatabase(SearchObjectType.DistributionList)) {
							frm2.ShowDialog();
							if (!frm2.CancelHit) {
								textObjectID.Text = frm2.TargetObjectId;
								textGeneric.Text = frm2.TargetDisplayName;
							}
						}
					} else {
						using (FrmSelectObjectFromConnection frm = new FrmSelectObjectFromConnection(SearchObjectType.DistributionList)) {
							if (frm.ShowDialog() == DialogResult.OK) {
								textObjectID.Text = frm.TargetObjectId;
								textGeneric.Text = frm.TargetDisplayName;
							}
						}
					}
					break;
				case "users in this csv file":
					OpenFileDialog1.ShowDialog();
					if (OpenFileDialog1.FileName.Length <= 0) {
						break;
					}
					textGeneric.Text = OpenFileDialog1.FileName;
					break;
				default:
					if (Debugger.IsAttached)
						Debugger.Break();
					break;
			}
		}

		/// <summary>
		/// Fires when user wants to add users to grid based on certain parameter.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonAddUsersToGrid_Click(object sender, EventArgs e)
		{
			string strSql;
			//Get the query string ready
			if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
				strSql = @"SELECT Subscribers.Alias, Subscribers.isTemplate, Subscribers.Firstname, Subscribers.LastName, Subscribers.DisplayName, Subscribers.DTMFAccessId, Subscribers.ObjectId, Subscribers.CallHandlerObjectId, Subscribers.LocationObjectID,Subscribers.Undeletable, COS.DisplayName as COSDisplayName FROM Subscribers INNER JOIN COS ON Subscribers.COSObjectID=COS.ObjectID";
			} else {
				strSql = @"SELECT vw_Subscriber.Alias, vw_Subscriber.IsTemplate, vw_Subscriber.Firstname, vw_Subscriber.LastName, vw_Subscriber.DisplayName, vw_Subscriber.DTMFAccessId, vw_Subscriber.ObjectId, vw_Subscriber.CallHandlerObjectId, vw_Subscriber.LocationObjectID, vw_Subscriber.Undeletable, vw_COS.DisplayName as COSDisplayName FROM vw_Subscriber INNER JOIN vw_COS ON vw_Subscriber.COSObjectID=vw_COS.ObjectID";
			}

			switch (comboObjectSelectionType.Text.ToLower()) {
				case "users in this class of service":
					if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
						strSql = strSql + " WHERE COS.ObjectId='" + DirectoryBackupDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList) + "'";
					} else {
						strSql = strSql + " WHERE vw_COS.ObjectId='" + ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList) + "'";
					}
					break;
				case "users in this public distribution list":
					// The list id is written into textObjectID by the Select button.
					if (textObjectID.Text.Length == 0) {
						MessageBox.Show("You must first select a public distribution list");
						return;
					}

					if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
						strSql = "SELECT Subscribers.Alias, subscribers.IsTemplate, Subscribers.Firstname, Subscribers.LastName, Subscribers.DisplayName, " + "Subscribers.DTMFAccessId, Subscribers.ObjectId, Subscribers.CallHandlerObjectId, Subscribers.LocationObjectID,Subscribers.Undeletable, COS.DisplayName as COSDisplayName " + "FROM Subscribers, COS, PublicDistributionListMembers WHERE Subscribers.COSObjectID=COS.ObjectID AND PublicDistributionListMembers.SubscriberObjectId=Subscribers.ObjectId AND PublicDistributionListMembers.DLobjectId='" + textObjectID.Text + "'";
					} else {
						strSql = "SELECT vw_subscriber.Alias, vw_Subscriber.IsTemplate, vw_subscriber.Firstname, vw_subscriber.LastName, vw_subscriber.DisplayName, " + "vw_subscriber.DTMFAccessId, vw_subscriber.ObjectId, vw_subscriber.CallHandlerObjectId, vw_subscriber.LocationObjectID,vw_subscriber.Undeletable, vw_COS.DisplayName as COSDisplayName " + "FROM vw_subscriber, vw_COS, vw_DistributionListMember WHERE vw_subscriber.COSObjectID=vw_COS.ObjectID AND vw_DistributionListMember.MemberGlobalUserObjectID=vw_subscriber.ObjectId AND vw_DistributionListMember.DistributionListObjectId='" + textObjectID.Text + "'";
					}
					break;
				case "users in this extension range":
					if (textExtLow.Text.Length == 0)
					{
						MessageBox.Show("You must enter a number for the low extension value");
						return;
					}

					if (textExtHigh.Text.Length == 0)
					{
						MessageBox.Show("You must enter a number for the high extension value");
						return;
					}

					// A ulong holds up to 18446744073709551615, which is 20 digits and matches the
					// 20-character limit on both boxes. Longer or non-numeric input fails
					// TryParse.
					ulong extensionStart = 0;
					if (!ulong.TryParse(textExtLow.Text, out extensionStart))
					{
						MessageBox.Show("Only numbers are allowed for the low extension range value");
						return;
					}

					ulong extensionEnd = 0;
					if (!ulong.TryParse(textExtHigh.Text, out extensionEnd))
					{
						MessageBox.Show("Only numbers are allowed for the high extension range value");
						return;
					}
					// Equal values are allowed, so 1500 to 1500 picks that one extension.
					if (extensionStart > extensionEnd)
					{
						MessageBox.Show("The low extension value must be lower than the high extension value");
						return;
					}

					// The range and CSV paths fill the grid themselves and return without running
					// the query below.
					AddUsersByExtensionRange(extensionStart, extensionEnd);
					return;
				//Exiting sub without doing anything else
				case "users in this csv file":
					if (textGeneric.Text.Length == 0) {
						MessageBox.Show("You must first select a CSV file to import from");
						return;
					}

					if (!File.Exists(textGeneric.Text)) {
						MessageBox.Show("You must first select a valid CSV file to import from");
						return;
					}

					AddUsersFromCsv(textGeneric.Text);
					return;
				//Exiting sub without doing anything else
				case "users associated with this phone system":
					if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
						// Connection backups key switches by a quoted ObjectID. Unity backups key
						// them by the numeric SwitchId, compared unquoted. UpdateInputOptions
						// fills the list from the matching id column for each case.
						if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection) {
							//Source is Connection
							strSql = strSql + " WHERE Subscribers.MediaSwitchObjectId='" + DirectoryBackupDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList) + "'";
						} else {
							//Source is Unity, but we don't work with it in Users.
							strSql = strSql + " WHERE Subscribers.SwitchId=" + DirectoryBackupDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList);
						}
					} else {
						strSql = strSql + " WHERE vw_Subscriber.MediaSwitchObjectId='" + ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList) + "'";
					}
					break;
				case "users with this string in their display name":
					if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
						// The text is trimmed, lower-cased and has its quotes doubled, so O'Neil
						// becomes '%o''neil%'. An empty box gives '%%', which matches every
						// non-null display name. The backup branch compares the stored name as it
						// is; the live branch lower-cases the column to match.
						strSql = strSql + " WHERE Subscribers.DisplayName LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
					} else {
						strSql = strSql + " WHERE fn_tolower(vw_Subscriber.DisplayName)::varchar(64) LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
					}
					break;
				case "users associated with this search partition":
					if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
						strSql = strSql + " WHERE PartitionObjectId='" + DirectoryBackupDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList) + "'";
					} else {
						strSql = strSql + " WHERE PartitionObjectId='" + ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList) + "'";
					}
					break;
				case "all users":
					break;
				//Apply no filter
				default:
					if (Debugger.IsAttached) {
						Debugger.Break();
					}
					Logger.Log("(error) invalid selection passed to buttonAddUsersToGrid:" + comboObjectSelectionType.Text, true, true, false, false, true, false, false);
					break;
			}

			//safety check to make sure the SQL Query has something in it
			if (strSql.Length == 0) {
				if (Debugger.IsAttached) {
					Debugger.Break();
				}
				return;
			}

			//Not allows to import undeletable users (which are associated with Calranex Unity Standalone servers) to tenant Calranex Unity Connection servers
			if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
				//Add filteration WHERE clause to get only non-undeletable users
				if (strSql.Contains("WHERE")) {
					strSql = strSql + "AND Subscribers.Undeletable=0";
				} else {
					strSql = strSql + " WHERE Subscribers.Undeletable=0";
				}
			}

			Cursor = Cursors.WaitCursor;
			buttonAddRowsToGrid.Enabled = false;
			dataGridView.DataSource = null;
			// Setting Checked raises CheckedChanged, which rewrites and rebinds whatever table is
			// still in _dataTableCsv. This line must stay before the field is cleared.
			checkSelectAll.Checked = true;
			_dataTableCsv = null;
			Task.Factory.StartNew(delegate {
				// Short pause so the splash dialog shown below is normally up before the query can
				// finish and call CloseSplash.
				Thread.Sleep(10);

				DbFetchResult result;
				if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
					// The fetched table replaces _dataTableCsv outright. The columns built by
					// InitalizeCsvDataTable are gone, and the grid shows the query's own columns.
					result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strSql, out _dataTableCsv, false);
				} else {
					result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSql, out _dataTableCsv, false);
				}
				if (!result.Successful) {
					if (Debugger.IsAttached) {
						Debugger.Break();
					}
					Logger.Log("(error) fetching users in ButtonAddUsersToGrid_Click:" + strSql + "\nError=" + result.ErrorDetails, true);
					CloseSplash();
					return;
				}

					// The column is added after the rows exist, so every fetched row takes the
					// default true and all matches start ticked. SetOrdinal(0) makes "selected"
					// grid column 0, which the single-click handler relies on.
					DataColumn col = new DataColumn();
					col.DataType = System.Type.GetType("System.Boolean");
					col.ColumnName = "selected";
					col.DefaultValue = true;
					_dataTableCsv.Columns.Add(col);
					col.SetOrdinal(0);

				// Invoke waits until binding is done, so the splash closes only after the grid
				// shows the rows.
				BindGridToDataSource();
				CloseSplash();
			});
			// The modal splash blocks here until the task calls CloseSplash, which it does on both
			// success and failure. The page is disabled meanwhile, so nothing else touches
			// _dataTableCsv while the worker fills it.
			_splashScreen.ShowDialog(this);
			Cursor = Cursors.Default;
			buttonAddRowsToGrid.Enabled = true;
		}

		/// <summary>
		/// Delegate method to handle grid data bind through invoke in case of out of thread operations.
		/// </summary>
		private void BindGridToDataSource()
		{
			if (dataGridView.InvokeRequired) {
				dataGridView.Invoke(new BindGridToDataSourceDelegate(BindGridToDataSource));
				return;
			}

			try {
				dataGridView.DataSource = _dataTableCsv;
			} catch (Exception ex) {
				if (Debugger.IsAttached) {
					Debugger.Break();
				}
				Logger.Log("(error) binding dataset to grid in BindGridToDataSource on FormChooseSubscribers:" + ex.Message, true, true, false, false, true, false, false);
			}
			UpdateGridDisplay();
		}

		/// <summary>
		/// If OK button is clickable then method will verify for any restore mode based criteria and return bool as appropriate.
		/// </summary>
		/// <returns>true if OK can proceed else false</returns>
		public override bool OKToProceed()
		{
			//If restore mode is hot then OK can only proceed if all selected user are replicated in target connection server.
			if (GlobalItems.RestoreMode != COBRASRestoreType.HotModeConnectionToConnection) {
				// Only hot mode checks replication.
				return true;
			}

			// With no user ticked the loop is empty and the page may proceed.
			foreach (UserObjectDetails user in GetSelectedUsers()) {
				if (!RestoreHelpers.CxnHotMode.IsLocalUserReplicatedToTargetConnectionServer(user.ObjectId)) {
					// Stops at the first unreplicated user, so only that user is named.
					MessageBox.Show(user.DisplayName + " cannot be found as a global user in the target Connection database.  Replication may not have completed for this user to the target Connection server.  You must wait for replication to complete before moving this user.", "Directory Replication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			return true;
		}

		#region " Private Subs "

		/// <summary>
		/// Reloads all relevant forms elements depending on the scenario i.e. Hot mode, Domino backup, CUC backup, etc.
		/// </summary>
		private void ReloadData()
		{
			InitalizeCsvDataTable();	//Reinitialise this dataset if its not already done.
			lblRowsInGrid.Text = "Users in grid: 0";
			// If this changes the box, CheckedChanged rewrites and rebinds the cleared table.
			checkSelectAll.Checked = false;
			comboObjectSelectionType.Items.Clear();

			comboObjectSelectionType.Items.Add("All users");
			comboObjectSelectionType.Items.Add("Users in this class of service");
			comboObjectSelectionType.Items.Add("Users in this extension range");
			comboObjectSelectionType.Items.Add("Users in this CSV file");
			comboObjectSelectionType.Items.Add("Users with this string in their display name");

			// The partition choice is offered only in hot mode or when the backup came from
			// Connection. The null test covers the case where BackedUpUnityVersion is not set.
			if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection || (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion != null && DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)) {
				comboObjectSelectionType.Items.Add("Users associated with this search partition");
			}

			// Index 0 is All users, which needs no further input.
			comboObjectSelectionType.SelectedIndex = 0;
			buttonAddRowsToGrid.Visible = true;
			comboObjectSelectionType.Visible = true;
		}

		/// <summary>
		/// Adds users to grid.
		/// </summary>
		/// <param name="pAlias">Alias for user.</param>
		/// <param name="pExtension">Extension/DTMF Access ID for user.</param>
		/// <param name="pFirstName">First Name for user.</param>
		/// <param name="pLastName">Last Name for user.</param>
		/// <param name="pDisplayName">Display name for user.</param>
		/// <param name="pCosDisplayName">COS display name for user.</param>
		/// <param name="pObjectId">Object Id for user.</param>
		/// <param name="pLocationObjectId">Location object Id for user.</param>
		/// <param name="pCallHandlerObjectId">CHO Id for user.</param>
		/// <param name="pIsTemplate">IsTemplate for user.</param>
		private void AddUserToGrid(string pAlias, string pExtension, string pFirstName, string pLastName, string pDisplayName, string pCosDisplayName, string pObjectId, string pLocationObjectId, string pCallHandlerObjectId, bool pIsTemplate)
		{
			// Object ids added since the last clear are tracked so that a user matched twice, for
			// example by two CSV rows, gets only one grid row.
			if (_objectIdList.Contains(pObjectId)) {
				{
					//Dupe found - this has been encountered in a CSV parse test.
					Logger.Log("Duplicate subscriber encountered in import file, Alias=" + pAlias + ", Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nSkipping row", true);
					return;
				}
			}

			// The id is recorded before the row is filled, so a row that fails below still counts
			// as seen.
			_objectIdList.Add(pObjectId);

			try {
				//Add new row to rows collection.
				DataRow newRow = _dataTableCsv.Rows.Add();
				newRow["selected"] = true;	//Added rows are checked by default
				newRow["IsTemplate"] =pIsTemplate;
				newRow["alias"] = pAlias;
				newRow["dtmfaccessid"] = pExtension;
				newRow["firstname"] = pFirstName;
				newRow["lastname"] = pLastName;
				newRow["displayname"] = pDisplayName;
				newRow["cosdisplayname"] = pCosDisplayName;
				newRow["objectid"] = pObjectId;
				newRow["locationobjectid"] = pLocationObjectId;
				newRow["callhandlerobjectid"] = pCallHandlerObjectId;
			} catch (Exception ex) {
				Logger.Log("(error) adding user to grid, Alias=" + pAlias + ", Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nerror=" + ex.Message, true, true, false, false, true, false, false);
				if (Debugger.IsAttached)
					Debugger.Break();
			}
		}

		/// <summary>
		/// Selects input type to select user from drop down based on migration scenario
		/// </summary>
		private void UpdateInputOptions()
		{
			// Every input is hidden and emptied first, so a value from the previous choice, such
			// as a list id, is not reused.
			textObjectID.Text = "";
			textGeneric.Text = "";
			comboObjectList.Visible = false;
			textGeneric.ReadOnly = true;
			textExtHigh.Visible = false;
			textExtLow.Visible = false;
			labelExtRangeTo.Visible = false;
			textGeneric.Visible = false;
			buttonSelect.Visible = false;

			switch (comboObjectSelectionType.Text.ToLower()) {
				case "users in this class of service":
					comboObjectList.Visible = true;
					if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
						DirectoryBackupDatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "COS", "DisplayName", "ObjectID");
					} else {
						GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "vw_COS", "DisplayName", "ObjectID");
					}

					break;
				case "users in this public distribution list":
					textGeneric.Visible = true;
					buttonSelect.Visible = true;
					break;
				case "users in this extension range":
					textExtHigh.Visible = true;
					textExtLow.Visible = true;
					labelExtRangeTo.Visible = true;
					break;
				case "users in this csv file":
					textGeneric.Visible = true;
					buttonSelect.Visible = true;
					break;
				case "users associated with this phone system":
					comboObjectList.Visible = true;
					if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
						if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection) {
							//Source is Connection
							DirectoryBackupDatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "Switches", "DisplayName", "ObjectID");
						} else {
							//Source is Unity
							DirectoryBackupDatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "Switches", "DisplayName", "SwitchId");
						}
					} else {
						GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "vw_MediaSwitch", "DisplayName", "ObjectId", false);
					}

					break;
				case "users with this string in their display name":
					textGeneric.Visible = true;
					textGeneric.ReadOnly = false;
					textGeneric.Enabled = true;
					break;
				case "users associated with this search partition":
					comboObjectList.Visible = true;
					// Partitions are listed by Name in the backup and by Description on the live
					// server. Both return ObjectID for the query.
					if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
						DirectoryBackupDatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "CUC_Partition", "Name", "ObjectID");
					} else {
						GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "vw_Partition", "Description", "ObjectID");
					}
					break;
				case "all users":
					break;
				//Do nothing because we are using the entire user list
				default:
					if (Debugger.IsAttached) {
						Debugger.Break();
					}
					break;
			}
		}

		/// <summary>
		/// Updates grid display for serial numbers, column types, sorting on columns, etc.
		/// </summary>
		/// <remarks></remarks>
		private void UpdateGridDisplay()
		{
			// An unbound grid has no columns, so the setup waits until a table is bound. Every
			// name looked up below, including Undeletable, must exist in any bound table, or the
			// lookup returns null.
			if (dataGridView.Columns.Count < 8) {
				return;
			}

			//Set header text and position
			dataGridView.Columns["selected"].HeaderText = " ";
			dataGridView.Columns["selected"].DisplayIndex = 0;
			dataGridView.Columns["IsTemplate"].HeaderText = "Template";
			dataGridView.Columns["IsTemplate"].SortMode = DataGridViewColumnSortMode.Automatic;
			dataGridView.Columns["IsTemplate"].DisplayIndex = 1;
			dataGridView.Columns["IsTemplate"].ValueType = typeof(bool);
			dataGridView.Columns["Alias"].HeaderText = "Alias";
			dataGridView.Columns["FirstName"].HeaderText = "First Name";
			dataGridView.Columns["LastName"].HeaderText = "Last Name";
			dataGridView.Columns["DisplayName"].HeaderText = "Display Name";
			dataGridView.Columns["DTMFAccessID"].HeaderText = "Extension";
			dataGridView.Columns["COSDisplayName"].HeaderText = "COS Name";

			dataGridView.Columns["Undeletable"].Visible = false;
			dataGridView.Columns["objectid"].Visible = false;
			dataGridView.Columns["locationobjectid"].Visible = false;
			dataGridView.Columns["callhandlerobjectid"].Visible = false;

			// Hot mode hides the template column.
			if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection) {
				dataGridView.Columns["IsTemplate"].Visible = false;
			}

			//No rows in grid to manage.
			if (dataGridView.Rows.Count < 1) {
				lblRowsInGrid.Text = "Users in grid: 0";
				checkSelectAll.Visible = false;
				return;
			}

			//Lock the checkbox column and move it to the left of the grid and set various sort and layout parameters.
			dataGridView.Columns["selected"].Frozen = true;
			// Both columns were moved to display positions 0 and 1 above. Freezing a column also
			// freezes every column to its left, so this order keeps only those two fixed.
			dataGridView.Columns["IsTemplate"].Frozen = true;
			dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

			//Sort data by the alias column
			dataGridView.Sort(dataGridView.Columns["Alias"], ListSortDirection.Ascending);


			//Bring the select all checkbox to the top of the datagrid and set it to visible.
			checkSelectAll.Top = dataGridView.Top + 5;
			checkSelectAll.Left = dataGridView.Left + 5;
			checkSelectAll.Visible = true;
			checkSelectAll.BringToFront();

			//Forcing a render of the colum width adjustments on the grid.
			dataGridView.ForceResize();

			lblRowsInGrid.Text = "Users in grid: " + dataGridView.Rows.Count.ToString();
		}

		/// <summary>
		/// Refreshes the data in datagrid.
		/// </summary>
		private void RefreshSubscriberGridData()
		{
			//Fake refresh to get the data in the datatable into the grid
			dataGridView.DataSource = _dataTableCsv;
			UpdateGridDisplay();
			if (dataGridView.Rows.Count > 0) {
				lblRowsInGrid.Text = "Users in grid: " + dataGridView.Rows.Count.ToString().Trim();
				// If the box was already ticked no event fires. Rows from AddUserToGrid are ticked
				// anyway.
				checkSelectAll.Checked = true; //Select all by default when new rows are added.
			} else {
				lblRowsInGrid.Text = "Users in grid: 0";
			}
		}

		/// <summary>
		/// Select/deselect all rows to be migrated.
		/// </summary>
		/// <param name="pCheck"></param>
		private void SetCheckBoxForAllUsers(bool pCheck)
		{
			Cursor = Cursors.WaitCursor;

			//Nullify the datasource and then run a for on the dataset and update the flag
			dataGridView.DataSource = null;

			// Unbinding first keeps the grid from updating on each row change. Rebinding
			// regenerates the columns, so UpdateGridDisplay runs again to restore headers, order
			// and hidden columns.
			foreach (DataRow pRow in _dataTableCsv.Rows) {
				pRow["selected"] = pCheck;
			}

			//Rebind the grid to the datatable
			dataGridView.DataSource = _dataTableCsv;
			UpdateGridDisplay();

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Sets up the sub-elements of the DataTable that corresponds to the COLUMNS in the DataGridView.
		/// </summary>
		/// <remarks>
		/// Method used to define order of columns on the grid.
		/// </remarks>
		private void InitalizeCsvDataTable()
		{
			// Clear drops rows but keeps columns, so after the first call, or after a query table
			// has been stored, only the rows are reset. Columns are built only when "selected" is
			// missing. Column order here is the grid order, and "selected" must stay first for the
			// single-click handler.
			_dataTableCsv.Clear();

			//Check if this table contains columns already
			if (_dataTableCsv.Columns.Contains("selected")) {
				return;
			}

			//Nope, need to create the table and columns
			_dataTableCsv.CaseSensitive = false;

			//Create checkbox column
			_dataTableCsv.Columns.Add("selected", typeof(bool), " ");
			//Create other columns
			_dataTableCsv.Columns.Add("IsTemplate", typeof(bool));
			_dataTableCsv.Columns.Add("alias", typeof(string));
			_dataTableCsv.Columns.Add("dtmfaccessid", typeof(string));
			_dataTableCsv.Columns.Add("firstname", typeof(string));
			_dataTableCsv.Columns.Add("lastname", typeof(string));
			_dataTableCsv.Columns.Add("displayname", typeof(string));
			_dataTableCsv.Columns.Add("cosdisplayname", typeof(string));
			_dataTableCsv.Columns.Add("objectid", typeof(string));
			_dataTableCsv.Columns.Add("locationobjectid", typeof(string));
			_dataTableCsv.Columns.Add("callhandlerobjectid", typeof(string));
			// AddUserToGrid never fills Undeletable; the column exists so UpdateGridDisplay can
			// hide it.
			_dataTableCsv.Columns.Add("Undeletable", typeof(bool));
		}

		/// <summary>
		/// Add users to migrate by range in their extensions.
		/// </summary>
		/// <param name="pExtensionStart"></param>
		/// <param name="pExtensionEnd"></param>
		private void AddUsersByExtensionRange(ulong pExtensionStart, ulong pExtensionEnd)
		{
			// Guards direct calls, since an inverted range would add nothing.
			if (pExtensionEnd < pExtensionStart) {
				Logger.Log("(error) invalid extension ranges passed to AddUsersbyExtensionRange on FormChooseSubscribers. Low=" + pExtensionStart + ", high=" + pExtensionEnd, true);
				return;
			}

			// Runs on the UI thread without the splash, and one more query follows for each
			// matching user.
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			buttonAddRowsToGrid.Enabled = false;
			dataGridView.DataSource = null;

			InitalizeCsvDataTable();
			_objectIdList.Clear();
			checkSelectAll.Checked = true; //Select all by default when new rows are added.

			DataTable dtData;
			DbFetchResult result;

			if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
				// The backup search leaves out undeletable users; the live search does not filter
				// them.
				result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, DTMFAccessID FROM Subscribers where undeletable =0", out dtData, false);
			} else {
				result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, DTMFAccessID FROM vw_Subscriber", out dtData, false);
			}
			if (!result.Successful) {
				Logger.Log("(error) fetching users for extension check in AddUsersByExtensionRange in FrmChooseSubscribers:" + result.ToString(), true);
				Cursor.Current = Cursors.Default;
				buttonAddRowsToGrid.Enabled = true;
				return;
			}

			//Try to find users by extension that are in the range 
			foreach (DataRow row in dtData.Rows) {
				ulong tmpExtId = 0;
				// Extensions that are not plain numbers are logged and skipped. Leading zeros are
				// lost, so 0150 compares as 150.
				if (!ulong.TryParse(row["DTMFAccessID"].ToString(), out tmpExtId)) {
					Logger.Log("(error) converting extension to unsigned long in AddUserByExtensionRange on FormChooseSubscribers:" + (row["DTMFAccessId"]), true);
				} else {
					// Both ends of the range are inclusive.
					if (tmpExtId <= pExtensionEnd & tmpExtId >= pExtensionStart) {
						AddSubscriberByObjectId(row["ObjectId"].ToString());
					}
				}
			}
			dtData.Dispose();

			Cursor.Current = Cursors.Default;
			buttonAddRowsToGrid.Enabled = true;

			try {
				dataGridView.DataSource = _dataTableCsv;
			} catch (Exception ex) {
				if (Debugger.IsAttached) {
					Debugger.Break();
				}
				Logger.Log("(error) binding dataset to grid in AddUsersByExtensionRange on FormChooseSubscribers:" + ex.Message, true, true, false, false, true, false, false);
			}
			UpdateGridDisplay();
		}

		/// <summary>
		/// Adds selected subscriber by Unity or Connection object id in Unity subscriber table or CUC_User table respectively.
		/// </summary>
		/// <param name="pSubscriberObjectId">Object id of the subscriber in case of Unity or User table in case of CUC.</param>
		private void AddSubscriberByObjectId(string pSubscriberObjectId)
		{
			if (string.IsNullOrEmpty(pSubscriberObjectId)) {
				if (Debugger.IsAttached) {
					Debugger.Break();
				}
				Logger.Log("Empty SubscriberObjectID passed into AddSubscriberByObjectID on FormChooseSubscribers", true);
				return;
			}

			Logger.Log("[debug] AddSubscriberByObjectID - Searching for user by ObjectID=" + pSubscriberObjectId, true, true, false, true, false, false, false);
			string strSql;

			DbFetchResult result;
			DataTable dt;
			if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
				strSql = "SELECT subscribers.Alias, subscribers.IsTemplate, subscribers.FirstName, subscribers.LastName, subscribers.DisplayName, subscribers.DTMFAccessID, subscribers.ObjectID, subscribers.callhandlerobjectid, subscribers.LocationObjectId, COS.DisplayName as CosDisplayName FROM subscribers INNER JOIN Cos on Cos.ObjectId=Subscribers.CosObjectID WHERE Subscribers.Objectid='" + pSubscriberObjectId + "'";
				result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strSql, out dt, false);

			} else {
				strSql = "SELECT vw_Subscriber.Alias, vw_Subscriber.IsTemplate, vw_Subscriber.FirstName, vw_Subscriber.LastName, vw_Subscriber.DisplayName, vw_Subscriber.DTMFAccessID, vw_Subscriber.ObjectID, vw_Subscriber.CallHandlerObjectId, vw_Subscriber.LocationObjectId, vw_COS.DisplayName as CosDisplayName FROM vw_Subscriber INNER JOIN vw_COS on vw_COS.ObjectId=vw_Subscriber.CosObjectID WHERE vw_Subscriber.Objectid='" + pSubscriberObjectId + "'";
				result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSql, out dt, false);
			}

			if (!result.Successful) {
				Logger.Log("(error) Error querying database for user based on ObjectID returned from search in AddSubscriberByObjectID on FormChooseSubscribers:" + pSubscriberObjectId + "\nError=" + result.ErrorDetails, true);
				if (dt != null) {
					dt.Dispose();
				}
				return;
			}

			// Exactly one row is needed; no match adds nothing.
			if (dt.Rows.Count == 1) {
				DataRow subscriberRow = dt.Rows[0];
				AddUserToGrid(subscriberRow["Alias"].ToString(), subscriberRow["DTMFAccessID"].ToString(), subscriberRow["FirstName"].ToString(), subscriberRow["LastName"].ToString(), subscriberRow["DisplayName"].ToString(), subscriberRow["CosDisplayName"].ToString(), subscriberRow["ObjectID"].ToString(), subscriberRow["LocationObjectID"].ToString(), subscriberRow["callhandlerobjectid"].ToString(), subscriberRow["IsTemplate"].ToString().ToBool());
			}

			dt.Dispose();
		}

		/// <summary>
		/// Adds selected subscriber by alias or extension from unity or connection database.
		/// </summary>
		/// <param name="pAlias">Alias of the subscriber to be migrated</param>
		/// <param name="pExtension">Extension of the subscriber to be migrated</param>
		/// <param name="pMatchCount">No of matching rows corresponding to the selection criteria</param>
		/// <returns>True if user successfully added to grid else disregard</returns>
		private bool AddSubscriberByAliasOrExtension(string pAlias, string pExtension, out int pMatchCount)
		{
			// Set first so the out value is defined on every early return. AddUsersFromCsv reads
			// it to choose between "no match" and "more than one".
			pMatchCount = 0;
			//If blank alias and extensions are passed in then return
			if (string.IsNullOrEmpty(pAlias) && string.IsNullOrEmpty(pExtension)) {
				if (Debugger.IsAttached) {
					Debugger.Break();
				}
				Logger.Log("Empty alias and extension passed into AddSubscriberbyAliasOrExtension on FormChooseSubscribers", true);
				return false;
			}

			//If the extension is not a valid length or contains invalid characters, clear it out and do an alias only search.
			Logger.Log("[debug] AddSubscriberByAliasOrExtension - Searching for user by alias=" + pAlias + ", or extension=" + pExtension, true, true, false, true, false, false, false);

			if (!ConnectionAdoNetDatabaseFunctions.IsValidExtension(pExtension)) {
				if (!string.IsNullOrEmpty(pExtension)) {
					Logger.Log("    Invalid extension format:" + pExtension, true);
				}
				pExtension = "";
			}

			string foundObjectId;
			string foundDisplayName;
			//Do the search based on the target system or when restore mode is hot
			if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone | GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem
						| GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) {
				//backup source is Unity
				if (!DirectoryBackupDatabaseFunctions.FindUserByAliasOrExtension(pAlias, pExtension, out pMatchCount, out foundObjectId, out foundDisplayName)) {
					Logger.Log("    " + foundDisplayName, true);
					//'foundDisplayName' is the Unity internal extension error string.
					return false;
				}
			} else {
				//target system or source system (in hot mode) are Connection and extensions are allowed to be non-unique
				if (!GlobalItems.CurrentConnectionServer.DatabaseFunctions.FindUserByAliasOrExtension(pAlias, pExtension, true, out pMatchCount, out foundObjectId, out foundDisplayName)) {
					Logger.Log("    " + foundDisplayName, true);
					//'foundDisplayName' is the Unity internal extension error string.
					return false;
				}
			}

			//Add the subscriber to the grid if only one found
			if (pMatchCount == 1) {
				// Any other count leaves the grid unchanged but still returns true.
				AddSubscriberByObjectId(foundObjectId);
			}

			return true;
		}

		/// <summary>
		/// Adds users to grid from the CSV file.
		/// </summary>
		/// <param name="pCsvPath">file path of the CSV file</param>
		private void AddUsersFromCsv(string pCsvPath)
		{
			Logger.Log("Adding users from CSV:" + pCsvPath, true);

			int aliasColumn = -1;
			int extColumn = -1;
			int failures = 0;
			int successes = 0;

			if (!File.Exists(pCsvPath)) {
				if (Debugger.IsAttached) {
					Debugger.Break();
				}
				Logger.Log("(error) CSV File not found in AddUSersFromCSV on FormChooseSubscribers:" + pCsvPath, true, true, false, false, true, false, false);
				return;
			}

			//Try to open the text file reader in delimited mode 
			TextFieldParser tpParser;
			try {
				tpParser = new TextFieldParser(pCsvPath);
			} catch (ArgumentNullException ex) {
				if (Debugger.IsAttached) {
					Debugger.Break();
				}
				Logger.Log("(error) reading CSV file in AddUsersFromCSV on FormChooseSubscribers:" + ex.Message, true, true, false, false, true, false, false);
				return;
			}

			using (tpParser) {
				tpParser.TextFieldType = FieldType.Delimited;
				tpParser.SetDelimiters(",");
				// Quoted fields may hold commas.
				tpParser.HasFieldsEnclosedInQuotes = true;

				//Try to read the first row and check for a blank CSV file
				if (tpParser.EndOfData) {
					Logger.Log("Invalid CSV file format - check the help file for CSV file format details", true, true, false, false, true, false, false);
					return;
				}

				//create variable to hold the current row of the CSV file
				string[] currentRow;
				//Clear grid and close any associated datasets
				dataGridView.DataSource = null;
				checkSelectAll.Visible = false;
				InitalizeCsvDataTable();
				_objectIdList.Clear(); //Clean out Unity ObjectIDs

				//read in the first line from the csv file and check for a valid header row
				currentRow = tpParser.ReadFields();
				if (currentRow == null) {
					Logger.Log("Invalid CSV format.  Empty row returned fetching first line.  Check the help file for details", true, true, false, false, true, false, false);
					return;
				}

				//find out which columns are ALIAS or EXTENSION
				for (int x = 0; x <= currentRow.Length - 1; x++) {
					// Header names match in any case. If a name appears twice, the last one wins.
					if (currentRow[x].Equals("ALIAS", StringComparison.OrdinalIgnoreCase)) {
						aliasColumn = x;
					} else if (currentRow[x].Equals("EXTENSION", StringComparison.OrdinalIgnoreCase)) {
						extColumn = x;
					}
				}

				// At least one of the two columns is needed. With only one present, the other
				// value is passed as blank.
				if (aliasColumn < 0 && extColumn < 0) {
					Logger.Log("Invalid CSV format.  No ALIAS or EXTENSION column found in the first row of the selected CSV file.  Check the help file for details", true, true, false, false, true, false, false);
					return;
				}

				//Bank out tpParser.MalformedLineException errors caused by bad quote characters in the middle of an extension
				int maxColumn = currentRow.Length - 1;

				//Create output I/O file for bad lines in CSV logging folder
				using (LoggingEx badRowLogger = new LoggingEx(Directory.GetParent(pCsvPath).ToString())) {
					// The failure log is written into the CSV file's folder.
					badRowLogger.StartLogging("PARSING_FAILURES", GlobalItems.CurrentConnectionServer.DatabaseServerName, "CSV", true);
					badRowLogger.LogAsCsv("ALIAS, EXTENSION, ERROR_REASON");

					while (!tpParser.EndOfData) {
						try {
							currentRow = tpParser.ReadFields();
							if (currentRow == null) {
								if (Debugger.IsAttached) {
									Debugger.Break();
								}
								Logger.Log("(error) null row returned from file reader in AddUsersFromCSV on FormChooseSubscribers", true);
							} else if (currentRow.Length - 1 < maxColumn) {
								failures = failures + 1;
								if (Debugger.IsAttached) {
									Debugger.Break();
								}
								badRowLogger.LogAsCsv(currentRow, "Invalid column count");
							} else {
								string tmpAlias = "";
								string tmpExt = "";
								//Get the current ALIAS or Extension depending on which columns were found
								if (aliasColumn > -1) {
									tmpAlias = currentRow[aliasColumn];
								}
								if (extColumn > -1) {
									tmpExt = currentRow[extColumn];
								}

								int matchCount;
								//Add the matching user to the grid by Alias or Extension
								if (!AddSubscriberByAliasOrExtension(tmpAlias, tmpExt, out matchCount)) {
									failures = failures + 1;
									// A matchCount of 0 means no match; any other count is
									// reported as more than one.
									badRowLogger.LogAsCsv(currentRow, matchCount == 0 ? "No match found for user by alias or extension" : "More than one match found for user by alias or extension");
								} else {
									successes += 1;
								}
							}
						} catch (MalformedLineException) {
							//ignore errors that occur from malformed quotes on a single row
							failures = failures + 1;
							badRowLogger.LogAsCsv(new[] { tpParser.ErrorLine }, "Invalid line format");
						}
					}
					badRowLogger.StopLogging();

					//If there were no bad rows then remove the CSV parsing failure log.
					if (failures == 0) {
						try {
							File.Delete(badRowLogger.CurrentLogFileName);
						} catch (Exception ex) {
							Logger.Log("(warning) failed to delete CSVParsing error log file:" + badRowLogger.CurrentLogFileName + ", " + ex.Message, true);
						}
					}

					//Dump data in dataset into the grid
					RefreshSubscriberGridData();

					//Show number of bad lines found in file to error log as data rows with invalid aliases
					if (failures == 0) {
						try {
							File.Delete(badRowLogger.CurrentLogFileName);
						} catch (Exception ex) {
							Logger.Log("(warning) error deleting current log file name in AddUsersFromCSV:" + ex.Message, true);
						}
						Logger.Log("CSV parse complete. " + successes + " good rows found with matching subscribers.", true, true, false, false, true, false, false);
					} else {
						Logger.Log("CSV parse complete. " + successes.ToString() + " good rows found with matching subscribers and " + failures + " rows that were malformed or did not correspond to any subscribers in the database.  You can review the failure output log file here:" + badRowLogger.CurrentLogFileName, true, true, false, false, true, false, false);
					}
				}
			}
		}

		/// <summary>
		/// Method to handle close of splash form from a background thread using ivoke
		/// </summary>
		private delegate void CloseSplashDelegate();

		/// <summary>
		/// method to close splash form from a background thread using ivoke
		/// </summary>
		private void CloseSplash()
		{
			if (_splashScreen == null) {
				return;
			}

			// The splash lives on the UI thread, so a call from the worker is marshalled there
			// through this page and re-enters this method once the message loop runs.
			if (InvokeRequired) {
				//Delegate for invoking close on the splash form from a background thread
				Invoke(new CloseSplashDelegate(CloseSplash));
				return;
			}

			_splashScreen.Close();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The grid is read-only and edited only in code, so ticks change only through the click
		/// handlers and the select-all box.
		/// </summary>
		private void InitializeComponent()
		{
			dataGridView = new CustomDataGridView();
			comboObjectList = new ComboBox();
			labelExtRangeTo = new Label();
			textExtHigh = new TextBox();
			textExtLow = new TextBox();
			checkSelectAll = new CheckBox();
			textObjectID = new TextBox();
			buttonSelect = new Button();
			textGeneric = new TextBox();
			buttonAddRowsToGrid = new Button();
			comboObjectSelectionType = new ComboBox();
			lblRowsInGrid = new Label();
			OpenFileDialog1 = new OpenFileDialog();
			((ISupportInitialize)dataGridView).BeginInit();
			SuspendLayout();
			//
			// dataGridView
			//
			dataGridView.AllowUserToAddRows = false;
			dataGridView.AllowUserToDeleteRows = false;
			dataGridView.AllowUserToResizeColumns = false;
			dataGridView.AllowUserToResizeRows = false;
			dataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
			dataGridView.Location = new Point(15, 91);
			dataGridView.MultiSelect = false;
			dataGridView.Name = "dataGridView";
			dataGridView.ReadOnly = true;
			dataGridView.RowHeadersVisible = false;
			dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dataGridView.ShowEditingIcon = false;
			dataGridView.Size = new Size(741, 392);
			dataGridView.TabIndex = 58;
			dataGridView.CellClick += DataGridViewUsers_CellClick;
			dataGridView.CellDoubleClick += DataGridViewUsers_CellDoubleClick;
			//
			// comboObjectList
			//
			comboObjectList.DropDownStyle = ComboBoxStyle.DropDownList;
			comboObjectList.FormattingEnabled = true;
			comboObjectList.Items.AddRange(new object[] {
				"All users",
				"Users associated with this phone system",
				"Users associated with this search partition",
				"Users in this class of service",
				"Users in this CSV file",
				"Users in this extension range",
				"Users in this public distribution list",
				"Users with this string in their display name"});
			comboObjectList.Location = new Point(239, 59);
			comboObjectList.Name = "comboObjectList";
			comboObjectList.Size = new Size(286, 21);
			comboObjectList.Sorted = true;
			comboObjectList.TabIndex = 57;
			//
			// labelExtRangeTo
			//
			labelExtRangeTo.AutoSize = true;
			labelExtRangeTo.Location = new Point(366, 61);
			labelExtRangeTo.Name = "labelExtRangeTo";
			labelExtRangeTo.Size = new Size(16, 13);
			labelExtRangeTo.TabIndex = 56;
			labelExtRangeTo.Text = "to";
			labelExtRangeTo.Visible = false;
			//
			// textExtHigh
			//
			textExtHigh.Location = new Point(388, 58);
			textExtHigh.MaxLength = 20;
			textExtHigh.Name = "textExtHigh";
			textExtHigh.Size = new Size(129, 20);
			textExtHigh.TabIndex = 55;
			textExtHigh.Visible = false;
			//
			// textExtLow
			//
			textExtLow.Location = new Point(239, 58);
			textExtLow.MaxLength = 20;
			textExtLow.Name = "textExtLow";
			textExtLow.Size = new Size(121, 20);
			textExtLow.TabIndex = 54;
			textExtLow.Visible = false;
			//
			// checkSelectAll
			//
			checkSelectAll.AutoSize = true;
			checkSelectAll.Location = new Point(239, 58);
			checkSelectAll.Name = "checkSelectAll";
			checkSelectAll.Size = new Size(15, 14);
			checkSelectAll.TabIndex = 53;
			checkSelectAll.UseVisualStyleBackColor = true;
			checkSelectAll.Visible = false;
			checkSelectAll.CheckedChanged += CheckSelectAll_CheckedChanged;
			//
			// textObjectID
			//
			textObjectID.Location = new Point(242, 59);
			textObjectID.Name = "textObjectID";
			textObjectID.Size = new Size(289, 20);
			textObjectID.TabIndex = 52;
			textObjectID.Visible = false;
			//
			// buttonSelect
			//
			buttonSelect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonSelect.Image = Properties.Resources.binoculars_32;
			buttonSelect.ImageAlign = ContentAlignment.MiddleRight;
			buttonSelect.Location = new Point(549, 57);
			buttonSelect.Name = "buttonSelect";
			buttonSelect.Size = new Size(100, 30);
			buttonSelect.TabIndex = 51;
			buttonSelect.Text = "&Select  ";
			buttonSelect.UseVisualStyleBackColor = true;
			buttonSelect.Click += ButtonSelect_Click;
			//
			// textGeneric
			//
			textGeneric.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textGeneric.Location = new Point(239, 60);
			textGeneric.MaxLength = 120;
			textGeneric.Name = "textGeneric";
			textGeneric.Size = new Size(289, 20);
			textGeneric.TabIndex = 50;
			//
			// buttonAddRowsToGrid
			//
			buttonAddRowsToGrid.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonAddRowsToGrid.Image = Properties.Resources.more_24;
			buttonAddRowsToGrid.ImageAlign = ContentAlignment.MiddleRight;
			buttonAddRowsToGrid.Location = new Point(656, 57);
			buttonAddRowsToGrid.Name = "buttonAddRowsToGrid";
			buttonAddRowsToGrid.Size = new Size(100, 30);
			buttonAddRowsToGrid.TabIndex = 49;
			buttonAddRowsToGrid.Text = "&Add";
			buttonAddRowsToGrid.UseVisualStyleBackColor = true;
			buttonAddRowsToGrid.Click += ButtonAddUsersToGrid_Click;
			//
			// comboObjectSelectionType
			//
			comboObjectSelectionType.DropDownStyle = ComboBoxStyle.DropDownList;
			comboObjectSelectionType.FormattingEnabled = true;
			comboObjectSelectionType.Location = new Point(15, 59);
			comboObjectSelectionType.Name = "comboObjectSelectionType";
			comboObjectSelectionType.Size = new Size(221, 21);
			comboObjectSelectionType.TabIndex = 48;
			comboObjectSelectionType.SelectedIndexChanged += ComboSubscriberSelectionType_SelectedIndexChanged;
			//
			// lblRowsInGrid
			//
			lblRowsInGrid.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			lblRowsInGrid.AutoSize = true;
			lblRowsInGrid.Location = new Point(14, 486);
			lblRowsInGrid.Name = "lblRowsInGrid";
			lblRowsInGrid.Size = new Size(77, 13);
			lblRowsInGrid.TabIndex = 59;
			lblRowsInGrid.Text = "Rows in grid: 0";
			//
			// OpenFileDialog1
			//
			OpenFileDialog1.Filter = "CSV Files|*.csv|All Files |*.*";
			OpenFileDialog1.Title = "Select CSV File For Import";
			//
			// FormChooseSubscribers
			//
			AcceptButton = buttonAddRowsToGrid;
			AutoScaleDimensions = new SizeF(6f, 13f);
			ClientSize = new Size(768, 554);
			Controls.Add(dataGridView);
			Controls.Add(lblRowsInGrid);
			Controls.Add(checkSelectAll);
			Controls.Add(buttonSelect);
			Controls.Add(buttonAddRowsToGrid);
			Controls.Add(comboObjectSelectionType);
			Controls.Add(comboObjectList);
			Controls.Add(labelExtRangeTo);
			Controls.Add(textExtHigh);
			Controls.Add(textExtLow);
			Controls.Add(textObjectID);
			Controls.Add(textGeneric);
			Name = "FormChooseSubscribers";
			Text = "ERROR";
			Load += FormChooseSubscribers_Load;
			Controls.SetChildIndex(textGeneric, 0);
			Controls.SetChildIndex(textObjectID, 0);
			Controls.SetChildIndex(textExtLow, 0);
			Controls.SetChildIndex(textExtHigh, 0);
			Controls.SetChildIndex(labelExtRangeTo, 0);
			Controls.SetChildIndex(comboObjectList, 0);
			Controls.SetChildIndex(comboObjectSelectionType, 0);
			Controls.SetChildIndex(buttonAddRowsToGrid, 0);
			Controls.SetChildIndex(buttonSelect, 0);
			Controls.SetChildIndex(checkSelectAll, 0);
			Controls.SetChildIndex(lblRowsInGrid, 0);
			Controls.SetChildIndex(dataGridView, 0);
			((ISupportInitialize)dataGridView).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
