/*
 * Shows a modal picker that searches one kind of directory object in a connection database and
 * hands the chosen row's identifiers back through the Target properties. The constructor stores
 * the object type and options, loads the search-by choices for that type and sets the title.
 * ButtonFind_Click builds SQL from a per-type base query, appends a name filter, an optional
 * exclusion list and, in two tenant restore modes, a tenant filter, then runs it on the current or
 * destination server and shows the rows in the grid. OK or a row double-click copies cells into
 * the Target properties, sets DialogResult to OK and hides the form, so the caller reads the
 * properties from the same instance afterwards.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
	/// <summary>
	/// Class to model strategy for query based on selected object type
	/// That is - query string, columns, query filters
	/// </summary>
	public class FrmSelectObjectFromConnection : System.Windows.Forms.Form
	{
		/// <summary>
		/// Chosen once in the constructor; it selects the base query, the search-by items, the
		/// window title and the tenant filter.
		/// </summary>
		private SearchObjectType _searchObjectType;
		private int _serviceType;
		/// <summary>
		/// When true the search runs on GlobalItems.CurrentConnectionServer, otherwise on
		/// GlobalItems.DestinationConnectionServer.
		/// </summary>
		private bool _forceSourceConnectionServer;
		/// <summary>
		/// Pasted as given inside NOT IN (...), so it must already be valid SQL list text; an empty
		/// string adds no exclusion.
		/// </summary>
		private string _excludeObjectIdsFromSearch = "";
		private System.ComponentModel.Container components = null;

		#region Constructor
		/// <summary>
		/// Sets up the form based on the selected object type to query
		/// </summary>
		/// <param name="pSearchObjectType"></param>
		/// <param name="pServiceType"></param>
		/// <param name="pForceSourceConnectionServer"></param>
		/// <param name="pExcludeObjectIdsFromSearch"></param>
		public FrmSelectObjectFromConnection(SearchObjectType pSearchObjectType, int pServiceType = 0, bool pForceSourceConnectionServer = false, string pExcludeObjectIdsFromSearch = "")
		{
			// Must run first, because SetupSearchItemsForObjectType fills comboSearchBy, which
			// only exists after the designer code creates it.
			InitializeComponent();
			_searchObjectType = pSearchObjectType;
			_serviceType = pServiceType;
			_forceSourceConnectionServer = pForceSourceConnectionServer;
			_excludeObjectIdsFromSearch = pExcludeObjectIdsFromSearch;
			// Replaces the designer's default Alias, Display Name and Extension items with the set
			// valid for this type; Load later selects index 0, so the first item added becomes the
			// default.
			SetupSearchItemsForObjectType();
			// For example, Cos gives the title "Select Class of Service".
			this.Text = "Select " + GetDescriptionOfObjectType(_searchObjectType);
			// Cancel is the default so that closing the window by any other route reports cancel;
			// only ReturnSelectedObject sets OK.
			DialogResult = DialogResult.Cancel;
		}
		#endregion
		#region Event Handlers

		/// <summary>
		/// Query on click of Search button
		/// </summary>
		public void ButtonFind_Click(object sender, System.EventArgs e)
		{
			// Each base query ends in "WHERE " or "AND ", so exactly one condition has to be
			// appended next, before any further " AND ..." clauses.
			string query = GetQueryStringByObjectType(_searchObjectType);

			//Modify query based on the search term
			if (textSearchString.Text.Trim().Length == 0)
			{
				// A blank or whitespace-only search keeps the WHERE valid and matches every row,
				// and later " AND" filters can still attach to it.
				query += " 1 = 1";
			}
			else
			{
				//Search by 
				switch (comboSearchBy.Text.ToUpper())
				{
					case "ALIAS":
						query += " fn_tolower(Alias)::varchar(64) LIKE ";
						break;
					case "DISPLAY NAME":
						// Partition, SearchSpace and the other types listed below have no DisplayName
						// column in their views, since their queries only alias it in the SELECT list.
						// The filter has to name the real column, and for Partition it is
						// qualified with vw_partition because the query joins vw_localvms.
						switch (_searchObjectType)
						{
							case SearchObjectType.Partition:
								query += " fn_tolower(vw_partition.Name)::varchar(64) LIKE ";
								break;
							case SearchObjectType.SearchSpace:
								query += " fn_tolower(Name)::varchar(64) LIKE ";
								break;
							case SearchObjectType.FaxServer:
								query += " fn_tolower(FaxServerName)::varchar(64) LIKE ";
								break;
							case SearchObjectType.SmppProvider:
								query += " fn_tolower(TextName)::varchar(64) LIKE ";
								break;
							case SearchObjectType.NotificationTemplate:
								query += " fn_tolower(notificationtemplatename)::varchar(64) LIKE ";
								break;
							case SearchObjectType.CustomKeyMap:
								query += " fn_tolower(ConversationName)::varchar(64) LIKE ";
								break;
							default:
								// Covers the types whose query selects a real DisplayName column
								// from its view.
								query += " fn_tolower(DisplayName)::varchar(64) LIKE ";
								break;
						}
						break;
					case "FIRST NAME":
						query += " fn_tolower(FirstName)::varchar(64) LIKE ";
						break;
					case "LAST NAME":
						query += " fn_tolower(LastName)::varchar(64) LIKE ";
						break;
					case "EXTENSION":
						// The extension column is compared as stored, without fn_tolower.
						query += " DTMFAccessID LIKE ";
						break;
					// Reached only when the combo text is none of the five labels, for example
					// when nothing is selected.
					default:
						//This is a programming exception not a problem with the UI or data flow
						if (Debugger.IsAttached)
						{
							Debugger.Break();
						}
						MessageBox.Show("Illegal search by criteria in buttonFind_Click");
						return;
				}

				//Search as
				switch (comboSearchAs.Text.ToUpper())
				{
					case "STARTS WITH":
						// Wildcard on the right only, so " Bob" becomes ' bob%' after QuerySafe
						// and lower-casing.
						query = query + "'" + StringExtensions.QuerySafe(textSearchString.Text).ToLower() + "%'";
						break;
					case "CONTAINS":
						query = query + "'%" + StringExtensions.QuerySafe(textSearchString.Text.Trim()).ToLower() + "%'";
						break;
					case "IS EXACTLY":
						// No wildcard, so LIKE here matches the whole lower-cased value.
						query = query + "'" + StringExtensions.QuerySafe(textSearchString.Text.ToLower()) + "'";
						break;
					default:
						//This is a programming exception not a problem with the UI or data flow
						if (Debugger.IsAttached)
						{
							Debugger.Break();
						}
						MessageBox.Show("Illegal search as criteria in buttonFind_Click");
						return;
				}
			}
			// Applied after either the search condition or "1 = 1", so excluded ids are dropped
			// even from a blank search.
			if (_excludeObjectIdsFromSearch.Length > 0)
			{
				query += string.Format(" AND ObjectId NOT IN ({0})", _excludeObjectIdsFromSearch);
			}
			// Results are limited to the current tenant only in these two restore modes; in any
			// other mode every matching row is returned.
			if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
				GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
				)
			{
				string tenantPartitionsFilter = GlobalItems.GetQureyForTenantPartition();
				// Without a partition filter the query cannot be limited to the tenant, so the
				// search stops here. The buttons have not been disabled yet, so nothing needs
				// restoring.
				if (string.IsNullOrEmpty(tenantPartitionsFilter))
				{
					Logger.Log("(error) empty sql query returned by GetQureyForTenantPartition in ButtonFind_Click on FrmSelectObjectFromConnection.cs. Please don't continue.", true, true);
					return;
				}
				// Types not listed here, such as MessageStore, FaxServer or UserWithoutMailbox,
				// get no tenant filter.
				switch (_searchObjectType)
				{
					case SearchObjectType.CallHandler:
					case SearchObjectType.DistributionList:
					case SearchObjectType.InterviewHandler:
					case SearchObjectType.NameLookupHandler:
					case SearchObjectType.Subscriber:
						// The filter text is placed straight after IN, so it has to be a
						// parenthesised list or subquery.
						query += @" AND PartitionObjectId IN " + tenantPartitionsFilter;
						break;
					case SearchObjectType.Partition:
						// Qualified with vw_Partition because this query also joins vw_localvms,
						// which has its own ObjectId.
						query += @" AND  vw_Partition.ObjectId IN " + tenantPartitionsFilter;
						break;
					case SearchObjectType.routingrule:
						// Routing rules are kept when their search space has at least one member
						// partition in the tenant's set.
						query += @" AND searchspaceobjectid IN (SELECT searchspaceobjectid from vw_SearchSpaceMember where PartitionObjectId IN " + tenantPartitionsFilter + ")";
						break;
					case SearchObjectType.SearchSpace:
						query += @" AND ObjectId IN (SELECT searchspaceobjectid from vw_SearchSpaceMember where PartitionObjectId IN " + tenantPartitionsFilter + ")";
						break;
					case SearchObjectType.Schedule:
						// On 10.5.2 and later the schedule view carries tenantObjectId directly;
						// older servers are matched through vw_tenant by tenant alias.
						if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0))
						{
							//New Tenant Schedule
							query += @" AND tenantObjectId='" + StringExtensions.QuerySafe(GlobalItems.CurrentTenantObjectId) + "'";
						}
						else
						{
							//Legacy
							query += " AND ObjectId IN (SELECT attributeobjectid FROM vw_tenant where alias='" + StringExtensions.QuerySafe(DirectoryBackupDatabaseFunctions.TenantAlias) + @"' AND attributetype=3)";
						}
						break;
					case SearchObjectType.Switch:
						// Shared mode is tested first, so on any 10.5 or later server in shared
						// mode the result is limited to the single shared target media switch,
						// even when the 10.5.2 mapping table exists.
						if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 0, 0, 0) && GlobalItems.IsTenantInSharedMode)
						{
							//Shared Mode
							query += @" AND ObjectId ='" + StringExtensions.QuerySafe(GlobalItems.SharedTenantTargetMediaSwitchObjectId) + @"'";
						}
						else if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0))
						{
							//New Tenant Switch Mapping Table
							query += " AND ObjectId IN (SELECT attributeobjectid FROM vw_tenantattributemapping where tenantObjectId='" + StringExtensions.QuerySafe(GlobalItems.CurrentTenantObjectId) + @"' AND attributetype=1)";
						}
						else
						{
							//Legacy
							query += " AND ObjectId IN (SELECT attributeobjectid FROM vw_tenant where alias='" + StringExtensions.QuerySafe(DirectoryBackupDatabaseFunctions.TenantAlias) + @"' AND attributetype=1)";
						}
						break;
					case SearchObjectType.Cos:
						if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0))
						{
							//New Tenant cos Mapping Table
							query += " AND ObjectId IN (SELECT attributeobjectid FROM vw_tenantattributemapping where tenantObjectId='" + StringExtensions.QuerySafe(GlobalItems.CurrentTenantObjectId) + @"' AND attributetype=2)";
						}
						else
						{
							//Legacy
							query += " AND ObjectId IN (SELECT attributeobjectid FROM vw_tenant where alias='" + StringExtensions.QuerySafe(DirectoryBackupDatabaseFunctions.TenantAlias) + @"' AND attributetype=2)";
						}
						break;
					case SearchObjectType.ExternalService:

						// Older servers get no tenant filter for external services.
						if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0))
						{						
						query += @" AND tenantObjectId='" + StringExtensions.QuerySafe(GlobalItems.CurrentTenantObjectId) + "'";
						}
						break;
				}
			}

			// Disabling the three buttons stops a second search, OK or Cancel while the blocking
			// fetch below runs on the UI thread.
			Cursor = Cursors.WaitCursor;
			//Lock down form while search is happening
			buttonCancel.Enabled = false;
			buttonFind.Enabled = false;
			buttonOK.Enabled = false;
			DataTable outTable;
			//Run query against source connection
			ConnectionAdoNetDatabaseFunctions currentConnectionDatabase;
			if (_forceSourceConnectionServer)
			{
				currentConnectionDatabase = GlobalItems.CurrentConnectionServer.DatabaseFunctions;
			}
			else
			{
				currentConnectionDatabase = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
			}

			// Blocks until the fetch ends and returns the rows through outTable; success or
			// failure is reported in dbFetchResult.
			DbFetchResult dbFetchResult = currentConnectionDatabase.FillDataTableBlocking(query, out outTable);
			// On failure the grid keeps its previous rows, the controls are restored and the full
			// query text is logged with the error details.
			if (!dbFetchResult.Successful)
			{
				//On error, unlock form

				this.Cursor = Cursors.Default;
				buttonCancel.Enabled = true;
				buttonFind.Enabled = true;
				buttonOK.Enabled = true;
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				Logger.Log("(error) fetching data in ButtonFind_Click on FrmSelectObjectFromConnection:" + query + "\nError=" + dbFetchResult.ErrorDetails, true, true, false, false, false, false, false);
				return;
			}
			//Populate the data grid with results from search
			dataGridView1.DataSource = outTable;
			//Use a try catch around format refresh so users can at least see results
			if (dataGridView1.Rows.Count > 0)
			{
				try
				{
					//Change the header text, hide the columns, set the style and format the grid
					dataGridView1.Columns["DisplayName"].HeaderText = "Display Name";
					if (dataGridView1.Columns.Contains("DTMFAccessId"))
					{
						dataGridView1.Columns["DTMFAccessID"].HeaderText = "Extension";
					}
					if (dataGridView1.Columns.Contains("FirstName"))
					{
						dataGridView1.Columns["FirstName"].HeaderText = "First Name";
					}
					if (dataGridView1.Columns.Contains("LastName"))
					{
						dataGridView1.Columns["LastName"].HeaderText = "Last Name";
					}
					if (dataGridView1.Columns.Contains("CallHandlerObjectId"))
					{
						// The id columns are hidden rather than removed, because
						// ReturnSelectedObject still reads their cells.
						dataGridView1.Columns["CallHandlerObjectId"].Visible = false;
					}
					if (dataGridView1.Columns.Contains("objectid"))
					{
						dataGridView1.Columns["objectid"].Visible = false;
					}
					if (dataGridView1.Columns.Contains("Partitionobjectid"))
					{
						dataGridView1.Columns["Partitionobjectid"].Visible = false;
					}
					if (dataGridView1.Columns.Contains("searchspaceobjectid"))
					{
						dataGridView1.Columns["searchspaceobjectid"].Visible = false;
					}
					//Format the data grid and sort the visible column
					dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
					dataGridView1.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(dataGridView1.Font, System.Drawing.FontStyle.Bold);
					if (dataGridView1.Columns.Contains("Alias"))
					{
						// Only types whose query selects Alias (Subscriber, DistributionList,
						// UserWithoutMailbox) get sorted; the rest keep database order.
						dataGridView1.Sort(dataGridView1.Columns["Alias"], System.ComponentModel.ListSortDirection.Ascending);
					}
					dataGridView1.ForceResize();
				}
				catch (Exception fe)
				{
					if (Debugger.IsAttached)
					{
						Debugger.Break();
					}

					this.Cursor = Cursors.Default;
					MessageBox.Show("Error updating grid column formats:" + fe.Message);
				}
			}
			// Reached after a successful fetch whether or not formatting threw.
			this.Cursor = Cursors.Default;
			//Unlock the form
			buttonCancel.Enabled = true;
			buttonFind.Enabled = true;
			buttonOK.Enabled = true;
		}

		/// <summary>
		/// Clear out the search term text area on form activation
		/// </summary>
		public void FrmSelectObjectFromConnection_Activated(object sender, System.EventArgs e)
		{
			// Runs on each activation, not only the first show, so a reused instance starts with
			// an empty search box. TargetPartitionObjectId and TargetSerachSpaceObjectId are not
			// reset here.
			textSearchString.Text = "";
			textSearchString.Focus();
			this.TargetAlias = "";
			this.TargetDisplayName = "";
			this.TargetObjectId = "";
			this.TargetDtmfAccessId = "";
			this.TargetCallHandlerObjectId = "";
		}

		/// <summary>
		/// Select the first search options in the combo boxes on load
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void FrmSelectObjectFromConnection_Load(object sender, EventArgs e)
		{
			// comboSearchBy already holds the type-specific items from the constructor, so index 0
			// is that type's first choice; "Starts with" is the first search-as choice.
			comboSearchAs.SelectedIndex = 0;
			comboSearchBy.SelectedIndex = 0;
		}


		/// <summary>
		/// Return no results if the user cancels the form
		/// </summary>
		public void ButtonCancel_Click(object sender, System.EventArgs e)
		{
			// TargetCallHandlerObjectId, TargetPartitionObjectId and TargetSerachSpaceObjectId are
			// not cleared here.
			TargetAlias = "";
			TargetDisplayName = "";
			TargetObjectId = "";
			TargetDtmfAccessId = "";
			DialogResult = DialogResult.Cancel;
			// Hide rather than Close keeps the instance and its properties alive for the caller.
			this.Hide();
		}

		/// <summary>
		/// Populate the OK input into the calling window
		/// </summary>
		private void ReturnSelectedObject()
		{
			//Return the columns of the selected object in the target properties
			if (dataGridView1.CurrentRow == null)
			{
				MessageBox.Show("You must select an object first");
				return;
			}
			// Every query returns DisplayName; the other properties are set only when their column
			// exists, and otherwise keep whatever value they had. For example, a CustomKeyMap row
			// sets only TargetDisplayName, and a Cos row sets an empty TargetPartitionObjectId
			// from the '' placeholder.
			TargetDisplayName = dataGridView1.CurrentRow.Cells["DisplayName"].Value.ToString();
			if (dataGridView1.Columns.Contains("ObjectID"))
			{
				TargetObjectId = dataGridView1.CurrentRow.Cells["ObjectID"].Value.ToString();
			}
			if (dataGridView1.Columns.Contains("PartitionObjectID"))
			{
				TargetPartitionObjectId = dataGridView1.CurrentRow.Cells["PartitionObjectID"].Value.ToString();
			}
			if (dataGridView1.Columns.Contains("Alias"))
			{
				TargetAlias = dataGridView1.CurrentRow.Cells["Alias"].Value.ToString();
			}
			if (dataGridView1.Columns.Contains("DTMFAccessID"))
			{
				TargetDtmfAccessId = dataGridView1.CurrentRow.Cells["DTMFAccessID"].Value.ToString();
			}
			if (dataGridView1.Columns.Contains("CallHandlerObjectId"))
			{
				TargetCallHandlerObjectId = dataGridView1.CurrentRow.Cells["CallHandlerObjectId"].Value.ToString();
			}
			if (dataGridView1.Columns.Contains("SearchSpaceObjectId"))
			{
				TargetSerachSpaceObjectId = dataGridView1.CurrentRow.Cells["SearchSpaceObjectId"].Value.ToString();
			}
			// The only place that sets OK, and only after a row has been read.
			DialogResult = DialogResult.OK;
			this.Hide();
		}

		/// <summary>
		/// Close the form with OK on (Double) click of OK button
		/// </summary>
		public void ButtonOK_Click(object sender, System.EventArgs e)
		{

			// OK and a grid double-click share this routine, so both need a current row.
			ReturnSelectedObject();
		}

		/// <summary>
		/// Close the form with OK on (Double) click of a row in the datagrid table
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataGridView1_DoubleClick(object sender, EventArgs e)
		{
			ReturnSelectedObject();
		}
		#endregion

		/// <summary>
		/// Set only inside this form; the caller reads them after the dialog returns, checking
		/// DialogResult first.
		/// </summary>
		public string TargetObjectId { get; private set; }
		public string TargetDisplayName { get; private set; }
		public string TargetAlias { get; private set; }
		public string TargetDtmfAccessId { get; private set; }
		public string TargetPartitionObjectId { get; private set; }
		public string TargetSerachSpaceObjectId { get; private set; }
		public string TargetCallHandlerObjectId { get; private set; }
		#region Cleanup
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			// base.Dispose sits in finally so it still runs if disposing the component container
			// throws.
			try
			{
				if (disposing)
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion

		#region private methods
		/// <summary>
		/// Initialize search parameters based on object type
		/// </summary>
		private void SetupSearchItemsForObjectType()
		{
			// Clearing removes the designer's default items before the type-specific ones are
			// added.
			comboSearchBy.Items.Clear();
			// Order matters because Load selects index 0: Subscriber and DistributionList default
			// to Alias, the handler types to Display Name. Each label must match a case in
			// ButtonFind_Click's search-by switch, or the search stops with an error message.
			switch (_searchObjectType)
			{
				case SearchObjectType.Partition:
				case SearchObjectType.Cos:
				case SearchObjectType.MessageStore:
				case SearchObjectType.FaxServer:
				case SearchObjectType.PostGreetingRecording:
				case SearchObjectType.SmppProvider:
				case SearchObjectType.ExternalService:
				case SearchObjectType.SearchSpace:
				case SearchObjectType.Schedule:
				case SearchObjectType.Switch:
				case SearchObjectType.NotificationTemplate:
				case SearchObjectType.routingrule:
				case SearchObjectType.authentcationrule:
				case SearchObjectType.CustomKeyMap:
					{
						comboSearchBy.Items.Add("Display Name");

						break;
					}
				case SearchObjectType.NameLookupHandler:
				case SearchObjectType.InterviewHandler:
				case SearchObjectType.CallHandler:
					{
						comboSearchBy.Items.Add("Display Name");
						comboSearchBy.Items.Add("Extension");

						break;
					}
				case SearchObjectType.DistributionList:
					{
						comboSearchBy.Items.Add("Alias");
						comboSearchBy.Items.Add("Display Name");
						comboSearchBy.Items.Add("Extension");
						break;
					}
				case SearchObjectType.Subscriber:
					{
						comboSearchBy.Items.Add("Alias");
						comboSearchBy.Items.Add("Display Name");
						comboSearchBy.Items.Add("First Name");
						comboSearchBy.Items.Add("Last Name");
						comboSearchBy.Items.Add("Extension");
						break;
					}
				case SearchObjectType.UserWithoutMailbox:
					{
						comboSearchBy.Items.Add("Alias");
						comboSearchBy.Items.Add("Display Name");
						comboSearchBy.Items.Add("First Name");
						comboSearchBy.Items.Add("Last Name");
						break;
					}
				// An unknown type is logged and leaves the combo empty.
				default:
					{
						Logger.Log("(error) invalid search object type encountered in SetupSearchItemsForObjectType on FrmSearchForObjects.cs:" + _searchObjectType.ToString(), true, true);
						break;
					}
			}
		}

		/// <summary>
		/// Get the description of the selected type
		/// </summary>
		/// <param name="pObjectType"></param>
		/// <returns></returns>
		private string GetDescriptionOfObjectType(SearchObjectType pObjectType)
		{
			// Switches on the field rather than pObjectType; the constructor passes the field, so
			// both hold the same value.
			switch (_searchObjectType)
			{
				case SearchObjectType.MessageStore:
					return "Message Store";
				case SearchObjectType.Partition:
					return "Partition";
				case SearchObjectType.Cos:
					return "Class of Service";
				case SearchObjectType.FaxServer:
					return "Fax Server";
				case SearchObjectType.ExternalService:
					return "External Service";
				case SearchObjectType.SmppProvider:
					return "SMPP Provider";
				case SearchObjectType.Schedule:
					return "Schedule";
				case SearchObjectType.SearchSpace:
					return "Search Space";
				case SearchObjectType.PostGreetingRecording:
					return "Post Greeting Recording";
				case SearchObjectType.NotificationTemplate:
					return "Notification Device Template";
				case SearchObjectType.Switch:
					return "Switch";
				case SearchObjectType.InterviewHandler:
					return "Interview Handler";
				case SearchObjectType.NameLookupHandler:
					return "Name Lookup Handler";
				case SearchObjectType.CallHandler:
					return "Call Handler";
				case SearchObjectType.DistributionList:
					return "Distribution List";
				case SearchObjectType.Subscriber:
					return "Subscriber";
				case SearchObjectType.UserWithoutMailbox:
					return "User";
				case SearchObjectType.routingrule:
					return "Routing Rule";
				case SearchObjectType.authentcationrule:
					return "Authentication rule";
				case SearchObjectType.CustomKeyMap:
					return "Custom KeyMap";
				default:
					{
						Logger.Log("(error) invalid search object type encountered in GetDescriptionOfObjectType on FrmSearchForObjects.cs:" + _searchObjectType.ToString(), true, true);
						return "";
					}

			}
		}

		/// <summary>
		/// Modify Query based on object type
		/// </summary>
		/// <param name="pObjectType"></param>
		/// <returns></returns>
		private string GetQueryStringByObjectType(SearchObjectType pObjectType)
		{
			// Each string ends in "WHERE " or "AND " for ButtonFind_Click to append to. Column
			// names matter downstream: types without partitions select '' as PartitionObjectId so
			// the column still exists, and the grid formatting and ReturnSelectedObject look
			// columns up by these names.
			switch (pObjectType)
			{
				case SearchObjectType.MessageStore:
					return "SELECT '' as PartitionObjectId, DisplayName, ObjectID FROM vw_MailboxStoreMap WHERE ";
				case SearchObjectType.Partition:
					return "SELECT '' as PartitionObjectId, vw_partition.Name as DisplayName, vw_partition.ObjectID FROM vw_Partition inner join vw_localvms on vw_localvms.objectid=vw_partition.locationobjectid WHERE ";
				case SearchObjectType.Cos:
					return "SELECT '' as PartitionObjectId, DisplayName, ObjectID FROM vw_COS WHERE ";
				case SearchObjectType.FaxServer:
					return "SELECT '' as PartitionObjectId, FaxServerName as DisplayName, ObjectID FROM vw_FaxServer WHERE ";
				case SearchObjectType.ExternalService:
					return "SELECT '' as PartitionObjectId, DisplayName, ObjectID FROM vw_ExternalService WHERE ";
				case SearchObjectType.SmppProvider:
					return "SELECT '' as PartitionObjectId, TextName as DisplayName, ObjectID FROM vw_SMPPPRovider WHERE ";
				case SearchObjectType.Schedule:
					// Only schedule sets with an owner location are listed.
					return "SELECT '' as PartitionObjectId, DisplayName, ObjectID FROM vw_ScheduleSet WHERE owner_LocationObjectID IS NOT NULL AND ";
				case SearchObjectType.SearchSpace:
					return "SELECT '' as PartitionObjectId, Name as DisplayName, ObjectID FROM vw_Searchspace WHERE ";
				case SearchObjectType.PostGreetingRecording:
					return "SELECT '' as PartitionObjectId, DisplayName, ObjectID FROM vw_PostGreetingRecording WHERE ";
				case SearchObjectType.NotificationTemplate:
					// The template id is aliased as ObjectId so ReturnSelectedObject can fill
					// TargetObjectId.
					return "SELECT '' as PartitionObjectId, notificationtemplatename as DisplayName, notificationtemplateid as ObjectId FROM vw_NotificationTemplate WHERE ";
				case SearchObjectType.Switch:
					return "SELECT '' as PartitionObjectId, DisplayName, ObjectID FROM vw_MediaSwitch WHERE ";
				case SearchObjectType.InterviewHandler:
					return "SELECT PartitionObjectId, DisplayName, DtmfAccessId, ObjectID FROM vw_InterviewHandler WHERE ";
				case SearchObjectType.NameLookupHandler:
					return "SELECT PartitionObjectId,DisplayName, DtmfAccessId, ObjectID FROM vw_DirectoryHandler WHERE ";
				case SearchObjectType.CallHandler:
					// Rows with IsPrimary set are left out of call handler results.
					return "SELECT PartitionObjectId,DisplayName, DtmfAccessId, ObjectID FROM vw_CallHandler WHERE IsPrimary=0 AND ";
				case SearchObjectType.DistributionList:
					return "SELECT PartitionObjectId,Alias, DTMFAccessID, DisplayName, ObjectID FROM vw_distributionlist WHERE ";
				case SearchObjectType.Subscriber:
					return "SELECT PartitionObjectId,Alias, DTMFAccessID, DisplayName, FirstName, LastName, ObjectID, CallHandlerObjectId FROM vw_subscriber WHERE ";
				case SearchObjectType.UserWithoutMailbox:
					return "SELECT Alias, DisplayName, FirstName, LastName, ObjectID FROM vw_usernonsubscriber WHERE readonly=0 AND ";
				case SearchObjectType.routingrule:
					return "SELECT '' as SearchSpaceObjectid, DisplayName, ObjectID FROM vw_routingrule WHERE ";
				case SearchObjectType.authentcationrule:
					return "SELECT  DisplayName, ObjectID FROM vw_CredentialPolicy WHERE ";
				case SearchObjectType.CustomKeyMap:
					// Returns distinct conversation names only and no ObjectID column, so a
					// selection fills just TargetDisplayName.
					return "SELECT  DISTINCT ConversationName As DisplayName FROM vw_KeyMapAction WHERE LanguageCode=1033 AND conversationname LIKE 'SubMenu_Alternate_Custom%' AND LENGTH(KeyAssignment) > 0 AND ";

				default:
					{
						Logger.Log("(error) invalid search object type encountered in GetQueryStringByObjectType on FrmSearchForObjects.cs:" + _searchObjectType.ToString(), true, true);
						// An empty base query leaves only the appended condition, which the
						// database rejects, so the search ends in the fetch-error path.
						return "";
					}
			}
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSelectObjectFromConnection));
			this.GroupBox1 = new System.Windows.Forms.GroupBox();
			this.textSearchString = new System.Windows.Forms.TextBox();
			this.comboSearchAs = new System.Windows.Forms.ComboBox();
			this.comboSearchBy = new System.Windows.Forms.ComboBox();
			this.buttonFind = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.dataGridView1 = new Calranex.Unity.Connection.COBRASImport.CustomDataGridView();
			this.GroupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.SuspendLayout();
			// 
			// GroupBox1
			// 
			this.GroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.GroupBox1.Controls.Add(this.textSearchString);
			this.GroupBox1.Controls.Add(this.comboSearchAs);
			this.GroupBox1.Controls.Add(this.comboSearchBy);
			this.GroupBox1.Location = new System.Drawing.Point(12, 12);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new System.Drawing.Size(359, 47);
			this.GroupBox1.TabIndex = 18;
			this.GroupBox1.TabStop = false;
			this.GroupBox1.Text = "Search by (blank string returns all rows)";
			// 
			// textSearchString
			// 
			this.textSearchString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textSearchString.Location = new System.Drawing.Point(205, 19);
			this.textSearchString.MaxLength = 255;
			this.textSearchString.Name = "textSearchString";
			this.textSearchString.Size = new System.Drawing.Size(148, 20);
			this.textSearchString.TabIndex = 3;
			// 
			// comboSearchAs
			// 
			this.comboSearchAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboSearchAs.FormattingEnabled = true;
			this.comboSearchAs.Items.AddRange(new object[] {
            "Starts with",
            "Contains",
            "Is Exactly"});
			this.comboSearchAs.Location = new System.Drawing.Point(125, 19);
			this.comboSearchAs.Name = "comboSearchAs";
			this.comboSearchAs.Size = new System.Drawing.Size(74, 21);
			this.comboSearchAs.TabIndex = 2;
			// 
			// comboSearchBy
			// 
			this.comboSearchBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboSearchBy.FormattingEnabled = true;
			this.comboSearchBy.Items.AddRange(new object[] {
            "Alias",
            "Display Name",
            "Extension"});
			this.comboSearchBy.Location = new System.Drawing.Point(6, 19);
			this.comboSearchBy.Name = "comboSearchBy";
			this.comboSearchBy.Size = new System.Drawing.Size(113, 21);
			this.comboSearchBy.TabIndex = 1;
			// 
			// buttonFind
			// 
			this.buttonFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonFind.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.binoculares_24;
			this.buttonFind.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonFind.Location = new System.Drawing.Point(388, 25);
			this.buttonFind.Name = "buttonFind";
			this.buttonFind.Size = new System.Drawing.Size(100, 30);
			this.buttonFind.TabIndex = 14;
			this.buttonFind.Text = "&Search";
			this.buttonFind.Click += new System.EventHandler(this.ButtonFind_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.x_24;
			this.buttonCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonCancel.Location = new System.Drawing.Point(600, 25);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 30);
			this.buttonCancel.TabIndex = 16;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.ok_24;
			this.buttonOK.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonOK.Location = new System.Drawing.Point(494, 25);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 30);
			this.buttonOK.TabIndex = 15;
			this.buttonOK.Text = "&OK";
			this.buttonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeColumns = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dataGridView1.Location = new System.Drawing.Point(12, 65);
			this.dataGridView1.MultiSelect = false;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.ReadOnly = true;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.ShowEditingIcon = false;
			this.dataGridView1.Size = new System.Drawing.Size(688, 296);
			this.dataGridView1.TabIndex = 19;
			this.dataGridView1.DoubleClick += new System.EventHandler(this.dataGridView1_DoubleClick);
			// 
			// FrmSelectObjectFromConnection
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(712, 373);
			this.Controls.Add(this.dataGridView1);
			this.Controls.Add(this.GroupBox1);
			this.Controls.Add(this.buttonFind);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(720, 400);
			this.Name = "FrmSelectObjectFromConnection";
			this.Text = "Search for Distribution List";
			this.Activated += new System.EventHandler(this.FrmSelectObjectFromConnection_Activated);
			this.Load += new System.EventHandler(this.FrmSelectObjectFromConnection_Load);
			this.GroupBox1.ResumeLayout(false);
			this.GroupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		internal System.Windows.Forms.GroupBox GroupBox1;
		internal System.Windows.Forms.TextBox textSearchString;
		internal System.Windows.Forms.ComboBox comboSearchAs;
		internal System.Windows.Forms.ComboBox comboSearchBy;
		internal System.Windows.Forms.Button buttonFind;
		internal System.Windows.Forms.Button buttonCancel;
		internal System.Windows.Forms.Button buttonOK;
		/// <summary>
		/// CustomDataGridView supplies the ForceResize call that ButtonFind_Click makes after
		/// formatting.
		/// </summary>
		private CustomDataGridView dataGridView1;
	}
}
