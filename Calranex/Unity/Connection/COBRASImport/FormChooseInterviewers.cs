/*
 * Lets the user build a checkbox grid of interview handlers for a restore, then reports which rows
 * are still checked. Rows come from one of two paths. The first runs a single SQL query built from
 * the chosen filter, against the backup database in the Briefcase, TenantModeBackupToStandalone,
 * TenantModeBackupToTenantSystem and StandalonetoTenantBackup modes, or against the current server
 * otherwise. The second imports an extension range or a CSV file, looking up each match by object
 * ID and appending it with duplicates skipped. Both paths write into _dataTableCsv, which the grid
 * is bound to, and its "selected" column at ordinal 0 holds the checkbox state.
 * GetSelectedHandlers and IsAtLeastOneItemSelectedForRestore read the grid afterwards.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using Calranex.Unity.Connection.COBRASImport.Properties;
using Calranex.Utility;

#endregion

namespace Calranex.Unity.Connection.COBRASImport
{
	/// <summary>
	/// Wizard page deriving from FrmWizardPageBase; a shared instance is reachable through Default.
	/// </summary>
	public class FormChooseInterviewers : FrmWizardPageBase
	{
		/// <summary>
		/// Instance handed out by Default; set back to null when that form closes, so the next
		/// access builds a fresh one.
		/// </summary>
		private static FormChooseInterviewers _defaultInstance;
		/// <summary>
		/// Object IDs already appended by AddHandlerToGrid, used to skip duplicates during
		/// extension-range and CSV imports; cleared along with the table when either import starts.
		/// </summary>
		private readonly List<string> _objectIdList = new List<string>();
		/// <summary>
		/// Table bound to the grid; the query path in ButtonAddRowsToGrid_Click replaces this
		/// reference outright, while the other paths clear and refill it.
		/// </summary>
		private DataTable _dataTableCsv = new DataTable();

		private IContainer components;
		internal Label lblRowsInGrid;
		private CustomDataGridView dataGridView;
		internal CheckBox checkSelectAll;
		internal Button buttonSelect;
		internal Button buttonAddRowsToGrid;
		internal ComboBox comboObjectSelectionType;
		internal ComboBox comboObjectList;
		internal Label labelExtRangeTo;
		internal TextBox textExtHigh;
		internal TextBox textExtLow;
		internal TextBox textObjectID;
		internal TextBox textGeneric;
		private OpenFileDialog openFileDialog1;

		public FormChooseInterviewers()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Creates the instance on first access and hooks FormClosed, so a closed form is never
		/// handed out again.
		/// </summary>
		public static FormChooseInterviewers Default
		{
			get
			{
				if (_defaultInstance == null)
				{
					_defaultInstance = new FormChooseInterviewers();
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
		/// Walks the grid rows rather than the table, so the result follows the grid's current sort
		/// order. A row counts only when its "selected" cell holds boolean true; DBNull or false
		/// cells are left out. Each ObjectDetails copies the three text cells through ToString.
		/// </summary>
		public List<ObjectDetails> GetSelectedHandlers()
		{
			List<ObjectDetails> selectedHandlers = new List<ObjectDetails>();
			foreach (DataGridViewRow row in dataGridView.Rows)
			{
				if (row.Cells["selected"].Value.Equals(true))
				{
					ObjectDetails handler = new ObjectDetails();
					handler.ObjectId = row.Cells["ObjectId"].Value.ToString();
					handler.DisplayName = row.Cells["DisplayName"].Value.ToString();
					handler.DtmfAccessId = row.Cells["DTMFAccessId"].Value.ToString();
					selectedHandlers.Add(handler);
				}
			}
			return selectedHandlers;
		}

		/// <summary>
		/// Same test as GetSelectedHandlers, stopping at the first checked row; returns false for
		/// an empty grid.
		/// </summary>
		public bool IsAtLeastOneItemSelectedForRestore()
		{
			return dataGridView.Rows.Cast<DataGridViewRow>().Any(oRow => oRow.Cells["selected"].Value.Equals(true));
		}

		/// <summary>
		/// Resets the page by clearing the table, unchecking select-all and rebuilding the filter
		/// list. Setting SelectedIndex to 0 raises SelectedIndexChanged, which runs
		/// UpdateInputOptions for "All interview handlers".
		/// </summary>
		private void ReloadData()
		{
			InitalizeCsvDataTable();
			lblRowsInGrid.Text = "Handlers in grid: 0";
			checkSelectAll.Checked = false;
			comboObjectSelectionType.Items.Clear();
			comboObjectSelectionType.Items.Add("All interview handlers");
			comboObjectSelectionType.Items.Add("Handlers in this extension range");
			comboObjectSelectionType.Items.Add("Handlers in this CSV file");
			comboObjectSelectionType.Items.Add("Handlers with this string in their display name");
			// The partition filter is offered only when a backed-up version is known and reports
			// IsConnection; otherwise the list has four entries.
			if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion != null && DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
			{
				comboObjectSelectionType.Items.Add("Handlers associated with this search partition");
			}
			comboObjectSelectionType.SelectedIndex = 0;
			buttonAddRowsToGrid.Visible = true;
			comboObjectSelectionType.Visible = true;
		}

		/// <summary>
		/// Hides and clears every input control, then shows only those the current filter needs.
		/// The switch matches the lowercased combo text, so the item "Handlers in this CSV file"
		/// hits the case "handlers in this csv file". Rewording an item in ReloadData needs the
		/// same change here, in ButtonSelect_Click and in ButtonAddRowsToGrid_Click.
		/// </summary>
		private void UpdateInputOptions()
		{
			textObjectID.Text = "";
			textGeneric.Text = "";
			comboObjectList.Visible = false;
			textGeneric.ReadOnly = true;
			textExtHigh.Visible = false;
			textExtLow.Visible = false;
			labelExtRangeTo.Visible = false;
			textGeneric.Visible = false;
			buttonSelect.Visible = false;

			switch (comboObjectSelectionType.Text.ToLower())
			{
				case "handlers with this distribution list as recipient":
					textGeneric.Visible = true;
					buttonSelect.Visible = true;
					break;
				case "handlers in this extension range":
					textExtHigh.Visible = true;
					textExtLow.Visible = true;
					labelExtRangeTo.Visible = true;
					break;
				case "handlers in this csv file":
					textGeneric.Visible = true;
					buttonSelect.Visible = true;
					break;
				case "handlers with this string in their display name":
					textGeneric.Visible = true;
					textGeneric.ReadOnly = false;
					textGeneric.Enabled = true;
					break;
				// In the four backup-database modes the partition list comes from CUC_Partition;
				// otherwise it comes from vw_Partition, showing Description.
				// ButtonAddRowsToGrid_Click later reads the ID of the chosen item.
				case "handlers associated with this search partition":
					comboObjectList.Visible = true;
					if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
						GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
						GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
						GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
					{
						DirectoryBackupDatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "CUC_Partition", "Name", "ObjectID", "");
					}
					else
					{
						GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "vw_Partition", "Description", "ObjectID");
					}
					break;
				case "all interview handlers":
					break;
				// Unknown text only breaks into an attached debugger; otherwise it falls through
				// with all inputs hidden.
				default:
					if (Debugger.IsAttached)
					{
						Debugger.Break();
					}
					break;
			}
		}

		/// <summary>
		/// Applies headers, ordering and the select-all overlay after each rebind. Returns early
		/// with fewer than four columns, which is the state before a table with its columns has
		/// been bound.
		/// </summary>
		private void UpdateGridDisplay()
		{
			if (dataGridView.Columns.Count < 4)
			{
				return;
			}

			dataGridView.Columns["selected"].HeaderText = " ";
			dataGridView.Columns["DisplayName"].HeaderText = "Display Name";
			dataGridView.Columns["DisplayName"].DisplayIndex = 1;
			dataGridView.Columns["DTMFAccessID"].HeaderText = "Extension";
			// The object ID column is hidden but stays in each row, so GetSelectedHandlers can
			// still read it.
			dataGridView.Columns["objectid"].Visible = false;

			// With no rows the select-all box is hidden, since there is nothing to toggle.
			if (dataGridView.Rows.Count < 1)
			{
				lblRowsInGrid.Text = "Handlers in grid: 0";
				checkSelectAll.Visible = false;
				return;
			}

			dataGridView.Columns["selected"].Frozen = true;
			dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
			dataGridView.Sort(dataGridView.Columns["DisplayName"], ListSortDirection.Ascending);

			// Places the checkbox 5 pixels in from the grid's top-left corner, over the header of
			// the frozen "selected" column, so it acts as that column's header checkbox.
			checkSelectAll.Top = dataGridView.Top + 5;
			checkSelectAll.Left = dataGridView.Left + 5;
			checkSelectAll.Visible = true;
			checkSelectAll.BringToFront();

			dataGridView.ForceResize();
			lblRowsInGrid.Text = "Handlers in grid: " + dataGridView.Rows.Count.ToString();
		}

		/// <summary>
		/// Used after a CSV import. Setting Checked to true raises CheckedChanged when the box was
		/// unchecked, which runs SetCheckBoxForAllRows and marks every imported row selected.
		/// </summary>
		private void RefreshGridData()
		{
			dataGridView.DataSource = _dataTableCsv;
			UpdateGridDisplay();
			if (dataGridView.Rows.Count > 0)
			{
				lblRowsInGrid.Text = "Handlers in grid: " + dataGridView.Rows.Count.ToString().Trim();
				checkSelectAll.Checked = true;
				return;
			}
			lblRowsInGrid.Text = "Handlers in grid: 0";
		}

		/// <summary>
		/// Unbinds the grid before writing every row's flag into the table, then rebinds it, so the
		/// grid is not refreshed once per row.
		/// </summary>
		private void SetCheckBoxForAllRows(bool pCheck)
		{
			Cursor = Cursors.WaitCursor;
			dataGridView.DataSource = null;
			foreach (DataRow row in _dataTableCsv.Rows)
			{
				row["selected"] = pCheck;
			}
			dataGridView.DataSource = _dataTableCsv;
			UpdateGridDisplay();
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Clears the rows but keeps the columns. If a "selected" column already exists, the
		/// current schema is kept, including one built by the query in ButtonAddRowsToGrid_Click.
		/// Otherwise it builds four columns with "selected" first, so that column sits at ordinal
		/// 0, where DataGridView_CellClick looks.
		/// </summary>
		private void InitalizeCsvDataTable()
		{
			_dataTableCsv.Clear();
			if (_dataTableCsv.Columns.Contains("selected"))
			{
				return;
			}
			_dataTableCsv.CaseSensitive = false;
			_dataTableCsv.Columns.Add("selected", typeof(bool), " ");
			_dataTableCsv.Columns.Add("dtmfaccessid", typeof(string));
			_dataTableCsv.Columns.Add("displayname", typeof(string));
			_dataTableCsv.Columns.Add("objectid", typeof(string));
		}

		/// <summary>
		/// Fetches every handler's ID and extension, keeps those whose extension falls numerically
		/// inside the inclusive range, and appends each through AddHandlerByObjectId, which costs
		/// one extra query per match. For the range 100 to 199, "0150" parses to 150 and is kept,
		/// "99" is below the range, and "1500" is above it even though it starts with "1".
		/// </summary>
		private void AddHandlersByExtensionRange(ulong pExtensionStart, ulong pExtensionEnd)
		{
			// A reversed range is logged and ignored without touching the grid.
			if (pExtensionEnd < pExtensionStart)
			{
				Logger.Log("(error) invalid extension ranges passed to AddHandlersbyExtensionRange on FormChooseInterviewers. Low=" +
					pExtensionStart.ToString() + ", high=" + pExtensionEnd.ToString(), true, true, false, false, false, false, false);
				return;
			}

			Cursor.Current = Cursors.WaitCursor;
			buttonAddRowsToGrid.Enabled = false;
			// The grid, table and ID list are reset first, so the range replaces any earlier grid
			// contents.
			dataGridView.DataSource = null;
			InitalizeCsvDataTable();
			_objectIdList.Clear();
			checkSelectAll.Checked = false;

			DataTable handlers;
			DbFetchResult result;
			// The four backup-database modes read the Interviewers table; other modes read
			// vw_InterviewHandler.
			if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
				GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
				GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
				GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
			{
				result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, DTMFAccessID FROM Interviewers", out handlers, false);
			}
			else
			{
				result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, DTMFAccessID FROM vw_InterviewHandler", out handlers, false);
			}

			// On failure the cursor and Add button are restored before returning, and the grid
			// stays unbound with an empty table.
			if (!result.Successful)
			{
				Logger.Log("(error) fetching handlers for extension check in AddHandlersByExtensionRange in FormChooseInterviewers:" + result.ToString(),
					true, true, false, false, false, false, false);
				Cursor.Current = Cursors.Default;
				buttonAddRowsToGrid.Enabled = true;
				return;
			}

			ulong extension;
			foreach (DataRow row in handlers.Rows)
			{
				// A non-numeric extension is logged and skipped; the remaining rows are still
				// checked.
				if (!ulong.TryParse(row["DTMFAccessID"].ToString(), out extension))
				{
					Logger.Log("(error) converting extension to unsigned long in AddHandlerByExtensionRange on FormChooseInterviewers:" + row["DTMFAccessId"].ToString(),
						true, true, false, false, false, false, false);
				}
				else if (extension <= pExtensionEnd & extension >= pExtensionStart)
				{
					AddHandlerByObjectId(row["ObjectId"].ToString());
				}
			}
			handlers.Dispose();

			Cursor.Current = Cursors.Default;
			buttonAddRowsToGrid.Enabled = true;

			// A binding failure is logged, and UpdateGridDisplay still runs afterwards.
			try
			{
				dataGridView.DataSource = _dataTableCsv;
			}
			catch (Exception ex)
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				Logger.Log("(error) binding dataset to grid in AddHandlersByExtensionRange on FormChooseInterviewers:" + ex.Message,
					true, true, false, false, true, false, false);
			}
			UpdateGridDisplay();
		}

		/// <summary>
		/// Looks up one handler by object ID and appends it only when exactly one row comes back;
		/// zero or several rows return false without a log entry. Single quotes in the ID are
		/// doubled so it stays one SQL string literal, for example ab'c becomes 'ab''c'.
		/// </summary>
		private bool AddHandlerByObjectId(string pHandlerObjectId)
		{
			string query;
			DbFetchResult result;
			bool added = false;

			if (string.IsNullOrEmpty(pHandlerObjectId))
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				Logger.Log("Empty pHandlerObjectId passed into AddHandlerByObjectId on FormChooseInterviewers", true, true, false, false, false, false, false);
				return false;
			}

			Logger.Log("[debug] AddHandlerByObjectId - Searching for handler by ObjectID=" + pHandlerObjectId, true, true, false, true, false, false, false);

			DataTable handlers;
			if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
				GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
				GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
				GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
			{
				query = "SELECT DisplayName, DTMFAccessID, ObjectID From Interviewers WHERE ObjectId='" + pHandlerObjectId.Replace("'", "''") + "'";
				result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out handlers, false);
			}
			else
			{
				query = "SELECT DisplayName, DTMFAccessID, ObjectID From vw_InterviewHandler WHERE ObjectId='" + pHandlerObjectId.Replace("'", "''") + "'";
				result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(query, out handlers, false);
			}

			if (!result.Successful)
			{
				Logger.Log("(error) Error querying database for handlers based on ObjectID returned from search in AddHandlerByObjectID on FormChooseInterviewers:" +
					pHandlerObjectId + "\nError=" + result.ErrorDetails, true, true, false, false, false, false, false);
				// The out table may be null after a failed fetch, so it is checked before Dispose.
				if (handlers != null)
				{
					handlers.Dispose();
				}
				return false;
			}

			if (handlers.Rows.Count == 1)
			{
				DataRow row = handlers.Rows[0];
				AddHandlerToGrid(row["DTMFAccessID"].ToString(), row["DisplayName"].ToString(), row["ObjectID"].ToString());
				added = true;
			}
			handlers.Dispose();
			return added;
		}

		/// <summary>
		/// Resolves one CSV row to a handler. The lookup reports a match count and an object ID,
		/// and the handler is appended only when the count is 1. Returns false only when the lookup
		/// call itself fails. Otherwise it returns true even if nothing was added, and the caller
		/// uses pMatchCount to word the failure reason.
		/// </summary>
		private bool AddHandlerByNameOrExtension(string pDisplayName, string pExtension, out int pMatchCount)
		{
			string objectId = "";
			pMatchCount = 0;

			// When both values are empty the row is rejected before any query, with pMatchCount
			// left at 0.
			if (string.IsNullOrEmpty(pDisplayName) && string.IsNullOrEmpty(pExtension))
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				Logger.Log("Empty name and extension passed into AddHandlerByNameOrExtension on FormChooseInterviewers", true, true, false, false, false, false, false);
				return false;
			}

			Logger.Log("[debug] AddHandlerByNameOrExtension - Searching for handler by name=" + pDisplayName + ", or extension=" + pExtension,
				true, true, false, true, false, false, false);

			// An extension that fails validation is replaced by an empty string, so the lookup
			// uses the name alone; an empty extension is not logged.
			if (!ConnectionAdoNetDatabaseFunctions.IsValidExtension(pExtension, 3, false, false))
			{
				if (!string.IsNullOrEmpty(pExtension))
				{
					Logger.Log("    Invalid extension format:" + pExtension, true, true, false, false, false, false, false);
				}
				pExtension = "";
			}

			if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
				GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
				GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
				GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
			{
				string errorText;
				if (!DirectoryBackupDatabaseFunctions.FindInterviewHandlerByNameOrExtension(pDisplayName, pExtension, out pMatchCount, out objectId, out errorText))
				{
					Logger.Log("    " + errorText, true, true, false, false, false, false, false);
					return false;
				}
			}
			else if (!GlobalItems.CurrentConnectionServer.DatabaseFunctions.FindInterviewHandlerByNameOrExtension(pDisplayName, pExtension, out pMatchCount, out objectId, out string errorText))
			{
				Logger.Log("    " + errorText, true, true, false, false, false, false, false);
				return false;
			}

			if (pMatchCount == 1)
			{
				AddHandlerByObjectId(objectId);
			}
			return true;
		}

		/// <summary>
		/// Imports a CSV whose first row names its columns. Header cells equal to NAME or
		/// EXTENSION, in any case, set the column positions, and a repeated header keeps its last
		/// position. Each later row is resolved through AddHandlerByNameOrExtension. Failed rows
		/// are written to a PARSING_FAILURES log in the CSV's folder, which is deleted when no row
		/// fails.
		/// </summary>
		private void AddHandlersFromCsv(string pCsvPath)
		{
			Logger.Log("Adding directory handlers from CSV:" + pCsvPath, true, true, false, false, false, false, false);

			int nameColumn = -1;
			int extensionColumn = -1;
			int lastColumnIndex;
			string[] fields;
			string name, extension;
			int failedRows = 0;
			int goodRows = 0;
			int matchCount;

			if (!File.Exists(pCsvPath))
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				Logger.Log("(error) CSV File not found in AddHandlersFromCSV FormChooseInterviewers:" + pCsvPath, true, true, false, false, true, false, false);
				return;
			}

			// Only ArgumentNullException is caught here; any other exception from the constructor
			// reaches the caller.
			TextFieldParser parser;
			try
			{
				parser = new TextFieldParser(pCsvPath);
			}
			catch (ArgumentNullException ex)
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				Logger.Log("(error) reading CSV file in AddHandlersFromCSV on FormChooseInterviewers:" + ex.Message, true, true, false, false, true, false, false);
				return;
			}

			// The using block disposes the parser, closing the file on every return below.
			using (parser)
			{
				parser.TextFieldType = FieldType.Delimited;
				// Comma-delimited with quoted fields, so the line "Smith, Ann",1234 yields two
				// fields.
				parser.SetDelimiters(",");
				parser.HasFieldsEnclosedInQuotes = true;

				// An empty file returns before the grid is cleared, so the earlier contents stay
				// visible.
				if (parser.EndOfData)
				{
					Logger.Log("Invalid CSV file format - check the help file for CSV file format details", true, true, false, false, true, false, false);
					return;
				}

				// From here the grid is unbound and the table cleared, so a bad header below
				// leaves the grid empty.
				dataGridView.DataSource = null;
				checkSelectAll.Visible = false;
				InitalizeCsvDataTable();
				_objectIdList.Clear();

				fields = parser.ReadFields();
				if (fields == null)
				{
					Logger.Log("Invalid CSV format.  Empty row returned fetching first line.  Check the help file for details", true, true, false, false, true, false, false);
					return;
				}

				for (int i = 0; i <= fields.Length - 1; i++)
				{
					if (fields[i].Equals("NAME", StringComparison.OrdinalIgnoreCase))
					{
						nameColumn = i;
					}
					else if (fields[i].Equals("EXTENSION", StringComparison.OrdinalIgnoreCase))
					{
						extensionColumn = i;
					}
				}

				if (nameColumn < 0 && extensionColumn < 0)
				{
					Logger.Log("Invalid CSV format.  No NAME or EXTENSION column found in the first row of the selected CSV file.  Check the help file for details",
						true, true, false, false, true, false, false);
					return;
				}

				// The header width sets the minimum row width. With the header NAME,EXTENSION this
				// is 1, so a row holding only "Ann" has Length 1, 0 < 1, and it fails; wider rows
				// pass and their extra fields are ignored.
				lastColumnIndex = fields.Length - 1;

				using (LoggingEx failureLog = new LoggingEx(Directory.GetParent(pCsvPath).ToString()))
				{
					failureLog.StartLogging("PARSING_FAILURES", GlobalItems.CurrentConnectionServer.DatabaseServerName, "CSV", true, null);
					failureLog.LogAsCsv(new[] { "NAME, EXTENSION, ERROR_REASON" });

					while (!parser.EndOfData)
					{
						try
						{
							fields = parser.ReadFields();
							// A null row is logged but counted as neither good nor failed.
							if (fields == null)
							{
								if (Debugger.IsAttached)
								{
									Debugger.Break();
								}
								Logger.Log("(error) null row returned from file reader in AddHandlersFromCSV on FormChooseInterviewers", true, true, false, false, false, false, false);
							}
							else if (fields.Length - 1 < lastColumnIndex)
							{
								failedRows++;
								if (Debugger.IsAttached)
								{
									Debugger.Break();
								}
								failureLog.LogAsCsv(fields, "Invalid column count");
							}
							else
							{
								name = "";
								extension = "";
								if (nameColumn > -1)
								{
									name = fields[nameColumn];
								}
								if (extensionColumn > -1)
								{
									extension = fields[extensionColumn];
								}

								if (!AddHandlerByNameOrExtension(name, extension, out matchCount))
								{
									failedRows++;
									// A match count of 0 gives the no-match reason; any other
									// count gives the more-than-one reason.
									failureLog.LogAsCsv(fields, matchCount == 0
										? "No match found for handler by name or extension"
										: "More than one match found for handler by name or extension");
								}
								else
								{
									goodRows++;
								}
							}
						}
						catch (MalformedLineException)
						{
							failedRows++;
							failureLog.LogAsCsv(new[] { parser.ErrorLine }, "Invalid line format");
						}
					}

					failureLog.StopLogging();

					// The failure log is removed when every row succeeded; a deletion error is
					// only logged as a warning.
					if (failedRows == 0)
					{
						try
						{
							File.Delete(failureLog.CurrentLogFileName);
						}
						catch (Exception ex)
						{
							Logger.Log("(warning) failed to delete CSVParsing error log file:" + failureLog.CurrentLogFileName + ", " + ex.Message,
								true, true, false, false, false, false, false);
						}
					}

					// The grid is bound and every row checked before the summary is logged.
					RefreshGridData();

					if (failedRows == 0)
					{
						try
						{
							File.Delete(failureLog.CurrentLogFileName);
						}
						catch (Exception ex)
						{
							Logger.Log("(warning) error deleting current log file name in AddHandlersFromCSV:" + ex.Message, true, true, false, false, false, false, false);
						}
						Logger.Log("CSV parse complete. " + goodRows.ToString() + " good rows found with matching call handlers.", true, true, false, false, true, false, false);
						return;
					}

					// When some rows failed, the summary includes the failure log's path for
					// review.
					Logger.Log("CSV parse complete. " + goodRows.ToString() + " good rows found with matching call handlers and " + failedRows.ToString() +
						" rows that were malformed or did not correspond to any handlers in the database.  You can review the failure output log file here:" +
						failureLog.CurrentLogFileName, true, true, false, false, true, false, false);
				}
			}
		}

		/// <summary>
		/// Resets the page on load. For the two tenant-mode backup restore types it runs Add at
		/// once with the default "All interview handlers" filter, so the grid arrives already
		/// filled.
		/// </summary>
		private void FormChooseInterviewers_Load(object sender, EventArgs e)
		{
			Logger.Log("Entering FormChooseinterviewers", true, true, false, false, false, false, false);
			ReloadData();
			if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
				GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone)
			{
				ButtonAddRowsToGrid_Click(sender, e);
			}
		}

		private void ComboObjectSelectionType_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateInputOptions();
		}

		/// <summary>
		/// Toggles only on clicks in column index 0, the "selected" column, and ignores header
		/// clicks (row -1). Because the grid is read-only, this is how a checkbox changes. Negating
		/// Equals(true) turns DBNull or false into true, and true into false.
		/// </summary>
		private void DataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex != 0 || e.RowIndex < 0)
			{
				return;
			}
			dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
		}

		/// <summary>
		/// A double-click anywhere on a data row toggles that row's flag; a null argument is
		/// ignored.
		/// </summary>
		private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e == null || e.RowIndex < 0)
			{
				return;
			}
			dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
		}

		/// <summary>
		/// The select-all box sets every row's flag, including when code changes Checked.
		/// </summary>
		private void CheckSelectAll_CheckedChanged(object sender, EventArgs e)
		{
			SetCheckBoxForAllRows(checkSelectAll.Checked);
		}

		/// <summary>
		/// Opens the picker for the current filter. For a distribution list in the four
		/// backup-database modes, the backup picker's result is kept unless CancelHit is set;
		/// otherwise the server picker's result is kept only on DialogResult.OK. The chosen ID goes
		/// into the hidden textObjectID and the name into textGeneric. For a CSV file, the chosen
		/// path goes into textGeneric and is left unchanged on cancel.
		/// </summary>
		private void ButtonSelect_Click(object sender, EventArgs e)
		{
			switch (comboObjectSelectionType.Text.ToLower())
			{
				case "handlers with this distribution list as recipient":
					if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
						GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
						GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
						GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
					{
						using (FrmSelectObjectFromBackupDatabase selectForm = new FrmSelectObjectFromBackupDatabase(SearchObjectType.DistributionList))
						{
							selectForm.ShowDialog();
							if (!selectForm.CancelHit)
							{
								textObjectID.Text = selectForm.TargetObjectId;
								textGeneric.Text = selectForm.TargetDisplayName;
							}
						}
						break;
					}
					using (FrmSelectObjectFromConnection selectForm = new FrmSelectObjectFromConnection(SearchObjectType.DistributionList, 0, false, ""))
					{
						if (selectForm.ShowDialog() == DialogResult.OK)
						{
							textObjectID.Text = selectForm.TargetObjectId;
							textGeneric.Text = selectForm.TargetDisplayName;
						}
					}
					break;
				case "handlers in this csv file":
					if (openFileDialog1.ShowDialog() != DialogResult.OK || openFileDialog1.FileName.Length <= 0)
					{
						break;
					}
					textGeneric.Text = openFileDialog1.FileName;
					break;
				default:
					if (Debugger.IsAttached)
					{
						Debugger.Break();
					}
					break;
			}
		}

		/// <summary>
		/// Appends one row unless its object ID is already in _objectIdList. The ID is recorded
		/// before the row is added, so if adding throws, a later row with that ID is still skipped
		/// as a duplicate. Columns are addressed by lowercase name; the DataColumnCollection lookup
		/// falls back to a case-insensitive match, so this also fits a table built by the query
		/// path.
		/// </summary>
		private void AddHandlerToGrid(string pExtension, string pDisplayName, string pObjectId)
		{
			if (_objectIdList.Contains(pObjectId))
			{
				Logger.Log("Duplicate handler encountered in import file Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nSkipping row",
					true, true, false, false, false, false, false);
				return;
			}

			_objectIdList.Add(pObjectId);

			try
			{
				DataRow row = _dataTableCsv.Rows.Add();
				row["dtmfaccessid"] = pExtension;
				row["displayname"] = pDisplayName;
				row["objectid"] = pObjectId;
			}
			catch (Exception ex)
			{
				Logger.Log("(error) adding handler to grid Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nerror=" + ex.Message,
					true, true, false, false, true, false, false);
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
			}
		}

		/// <summary>
		/// Builds a single query from the chosen filter and replaces the table with its result. The
		/// extension-range and CSV filters hand off to their importers and return without querying.
		/// The base query reads Interviewers in the four backup-database modes and
		/// vw_InterviewHandler otherwise, and each filter appends a WHERE clause.
		/// </summary>
		private void ButtonAddRowsToGrid_Click(object sender, EventArgs e)
		{
			string query = "";
			bool isBackupMode = GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
				GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
				GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
				GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup;

			if (isBackupMode)
			{
				query = "SELECT DisplayName, DTMFAccessId, ObjectId FROM Interviewers";
			}
			else
			{
				query = "SELECT DisplayName, DTMFAccessId, ObjectId FROM vw_InterviewHandler";
			}

			switch (comboObjectSelectionType.Text.ToLower())
			{
				case "handlers with this distribution list as recipient":
					if (textObjectID.Text.Length == 0)
					{
						MessageBox.Show("You must first select a public distribution list");
						return;
					}
					// The recipient column name differs between the two sources: RecipientObjectId
					// versus Recipient_DistributionListObjectId.
					if (isBackupMode)
					{
						query = query + " WHERE RecipientObjectId='" + textObjectID.Text.Replace("'", "''") + "'";
					}
					else
					{
						query = query + " WHERE Recipient_DistributionListObjectId='" + textObjectID.Text.Replace("'", "''") + "'";
					}
					break;

				case "handlers in this extension range":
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
					// Both bounds must parse as ulong, so blank, negative or non-numeric text is
					// rejected with a message. At the 20-character limit, 18446744073709551616
					// overflows and gets the "only numbers" message. Equal bounds are allowed: 500
					// to 500 selects only extension 500.
					ulong lowExtension;
					if (!ulong.TryParse(textExtLow.Text, out lowExtension))
					{
						MessageBox.Show("Only numbers are allowed for the low extension range value");
						return;
					}
					ulong highExtension;
					if (!ulong.TryParse(textExtHigh.Text, out highExtension))
					{
						MessageBox.Show("Only numbers are allowed for the high extension range value");
						return;
					}
					if (lowExtension > highExtension)
					{
						MessageBox.Show("The low extension value must be lower than the high extension value");
						return;
					}
					AddHandlersByExtensionRange(lowExtension, highExtension);
					return;

				case "handlers in this csv file":
					if (textGeneric.Text.Length == 0)
					{
						MessageBox.Show("You must first select a CSV file to import from");
						return;
					}
					if (!File.Exists(textGeneric.Text))
					{
						MessageBox.Show("You must first select a valid CSV file to import from");
						return;
					}
					AddHandlersFromCsv(textGeneric.Text);
					return;

				case "handlers with this string in their display name":
					// The text is trimmed, lowercased, quote-doubled and wrapped in % for a
					// substring match, so "  O'Hara " becomes '%o''hara%'. The server query
					// lowercases DisplayName through fn_tolower cast to varchar(64); the backup
					// query compares DisplayName as stored.
					if (isBackupMode)
					{
						query = query + " WHERE DisplayName LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
					}
					else
					{
						query = query + " WHERE fn_tolower(DisplayName)::varchar(64) LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
					}
					break;

				// The partition ID comes from the current combo item through the helper that
				// matches the database it was filled from.
				case "handlers associated with this search partition":
					if (isBackupMode)
					{
						query = query + " WHERE PartitionObjectId='" + DirectoryBackupDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList).Replace("'", "''") + "'";
					}
					else
					{
						query = query + " WHERE PartitionObjectId='" + ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList).Replace("'", "''") + "'";
					}
					break;

				case "all interview handlers":
					break;

				default:
					if (Debugger.IsAttached)
					{
						Debugger.Break();
					}
					Logger.Log("(error) invalid selection passed to buttonAddRowsToGrid_Click:" + comboObjectSelectionType.Text, true, true, false, false, true, false, false);
					break;
			}

			if (query.Length == 0)
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				return;
			}

			// The Add button is disabled and the grid unbound while the blocking fetch runs; both
			// are restored at the end whether the fetch succeeds or fails.
			Cursor = Cursors.WaitCursor;
			buttonAddRowsToGrid.Enabled = false;
			dataGridView.DataSource = null;
			checkSelectAll.Checked = true;

			DbFetchResult result;
			if (isBackupMode)
			{
				// The out argument replaces _dataTableCsv with the newly fetched table.
				result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out _dataTableCsv, false);
			}
			else
			{
				result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(query, out _dataTableCsv, false);
			}

			if (!result.Successful)
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
				Logger.Log("(error) fetching handlers in buttonAddRowsToGrid_Click:" + query + "\nError=" + result.ErrorDetails, true, true, false, false, false, false, false);
			}
			else
			{
				// The flag column is added after the fill with a default of true, so every fetched
				// row starts checked. It is then moved to ordinal 0, so the column-0 test in
				// DataGridView_CellClick and the frozen first column both apply to it.
				DataColumn selectedColumn = new DataColumn { DataType = typeof(bool), ColumnName = "selected" };
				selectedColumn.DefaultValue = true;
				_dataTableCsv.Columns.Add(selectedColumn);
				selectedColumn.SetOrdinal(0);

				try
				{
					dataGridView.DataSource = _dataTableCsv;
				}
				catch (Exception ex)
				{
					if (Debugger.IsAttached)
					{
						Debugger.Break();
					}
					Logger.Log("(error) binding dataset to grid in buttonAddRowsToGrid_Click on FormChooseInterviewers:" + ex.Message, true, true, false, false, true, false, false);
				}
				UpdateGridDisplay();
			}

			Cursor = Cursors.Default;
			buttonAddRowsToGrid.Enabled = true;
		}

		/// <summary>
		/// Releases the designer's components only when disposing, then lets the base class dispose
		/// the form.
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
		/// Builds the controls. The grid is read-only with EditProgrammatically, so checkboxes
		/// change only through the click handlers. textGeneric, textObjectID, textExtLow and
		/// comboObjectList overlap beside the filter combo, and UpdateInputOptions decides which of
		/// them is visible.
		/// </summary>
		private void InitializeComponent()
		{
			lblRowsInGrid = new Label();
			dataGridView = new CustomDataGridView();
			checkSelectAll = new CheckBox();
			buttonSelect = new Button();
			buttonAddRowsToGrid = new Button();
			comboObjectSelectionType = new ComboBox();
			comboObjectList = new ComboBox();
			labelExtRangeTo = new Label();
			textExtHigh = new TextBox();
			textExtLow = new TextBox();
			textObjectID = new TextBox();
			textGeneric = new TextBox();
			openFileDialog1 = new OpenFileDialog();
			((ISupportInitialize)dataGridView).BeginInit();
			SuspendLayout();
			// 
			// lblRowsInGrid
			// 
			lblRowsInGrid.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			lblRowsInGrid.AutoSize = true;
			lblRowsInGrid.Location = new Point(13, 485);
			lblRowsInGrid.Name = "lblRowsInGrid";
			lblRowsInGrid.Size = new Size(77, 13);
			lblRowsInGrid.TabIndex = 83;
			lblRowsInGrid.Text = "Rows in grid: 0";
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
			dataGridView.Location = new Point(14, 90);
			dataGridView.MultiSelect = false;
			dataGridView.Name = "dataGridView";
			dataGridView.ReadOnly = true;
			dataGridView.RowHeadersVisible = false;
			dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dataGridView.ShowEditingIcon = false;
			dataGridView.Size = new Size(741, 392);
			dataGridView.TabIndex = 82;
			dataGridView.CellClick += DataGridView_CellClick;
			dataGridView.CellDoubleClick += DataGridView_CellDoubleClick;
			// 
			// checkSelectAll
			// 
			checkSelectAll.AutoSize = true;
			checkSelectAll.Location = new Point(250, 57);
			checkSelectAll.Name = "checkSelectAll";
			checkSelectAll.Size = new Size(15, 14);
			checkSelectAll.TabIndex = 77;
			checkSelectAll.UseVisualStyleBackColor = true;
			checkSelectAll.Visible = false;
			checkSelectAll.CheckedChanged += CheckSelectAll_CheckedChanged;
			// 
			// buttonSelect
			// 
			buttonSelect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonSelect.Image = Resources.binoculars_32;
			buttonSelect.ImageAlign = ContentAlignment.MiddleRight;
			buttonSelect.Location = new Point(548, 56);
			buttonSelect.Name = "buttonSelect";
			buttonSelect.Size = new Size(100, 30);
			buttonSelect.TabIndex = 75;
			buttonSelect.Text = "&Select  ";
			buttonSelect.UseVisualStyleBackColor = true;
			buttonSelect.Click += ButtonSelect_Click;
			// 
			// buttonAddRowsToGrid
			// 
			buttonAddRowsToGrid.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonAddRowsToGrid.Image = Resources.more_24;
			buttonAddRowsToGrid.ImageAlign = ContentAlignment.MiddleRight;
			buttonAddRowsToGrid.Location = new Point(655, 56);
			buttonAddRowsToGrid.Name = "buttonAddRowsToGrid";
			buttonAddRowsToGrid.Size = new Size(100, 30);
			buttonAddRowsToGrid.TabIndex = 73;
			buttonAddRowsToGrid.Text = "&Add";
			buttonAddRowsToGrid.UseVisualStyleBackColor = true;
			buttonAddRowsToGrid.Click += ButtonAddRowsToGrid_Click;
			// 
			// comboObjectSelectionType
			// 
			comboObjectSelectionType.DropDownStyle = ComboBoxStyle.DropDownList;
			comboObjectSelectionType.FormattingEnabled = true;
			comboObjectSelectionType.Location = new Point(14, 58);
			comboObjectSelectionType.Name = "comboObjectSelectionType";
			comboObjectSelectionType.Size = new Size(232, 21);
			comboObjectSelectionType.TabIndex = 72;
			comboObjectSelectionType.SelectedIndexChanged += ComboObjectSelectionType_SelectedIndexChanged;
			// 
			// comboObjectList
			// 
			comboObjectList.DropDownStyle = ComboBoxStyle.DropDownList;
			comboObjectList.FormattingEnabled = true;
			comboObjectList.Items.AddRange(new object[]
			{
				"All users",
				"Users associated with this phone system",
				"Users associated with this search partition",
				"Users in this class of service",
				"Users in this CSV file",
				"Users in this extension range",
				"Users in this public distribution list",
				"Users with this string in their display name"
			});
			comboObjectList.Location = new Point(250, 58);
			comboObjectList.Name = "comboObjectList";
			comboObjectList.Size = new Size(286, 21);
			comboObjectList.Sorted = true;
			comboObjectList.TabIndex = 81;
			// 
			// labelExtRangeTo
			// 
			labelExtRangeTo.AutoSize = true;
			labelExtRangeTo.Location = new Point(377, 60);
			labelExtRangeTo.Name = "labelExtRangeTo";
			labelExtRangeTo.Size = new Size(16, 13);
			labelExtRangeTo.TabIndex = 80;
			labelExtRangeTo.Text = "to";
			labelExtRangeTo.Visible = false;
			// 
			// textExtHigh
			// 
			textExtHigh.Location = new Point(399, 57);
			textExtHigh.MaxLength = 20;
			textExtHigh.Name = "textExtHigh";
			textExtHigh.Size = new Size(129, 20);
			textExtHigh.TabIndex = 79;
			textExtHigh.Visible = false;
			// 
			// textExtLow
			// 
			textExtLow.Location = new Point(250, 57);
			textExtLow.MaxLength = 20;
			textExtLow.Name = "textExtLow";
			textExtLow.Size = new Size(121, 20);
			textExtLow.TabIndex = 78;
			textExtLow.Visible = false;
			// 
			// textObjectID
			// 
			textObjectID.Location = new Point(253, 58);
			textObjectID.Name = "textObjectID";
			textObjectID.Size = new Size(289, 20);
			textObjectID.TabIndex = 76;
			textObjectID.Visible = false;
			// 
			// textGeneric
			// 
			textGeneric.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textGeneric.Location = new Point(250, 59);
			textGeneric.MaxLength = 120;
			textGeneric.Name = "textGeneric";
			textGeneric.Size = new Size(289, 20);
			textGeneric.TabIndex = 74;
			// 
			// openFileDialog1
			// 
			openFileDialog1.FileName = "openFileDialog1";
			// 
			// FormChooseInterviewers
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			ClientSize = new Size(768, 554);
			Controls.Add(lblRowsInGrid);
			Controls.Add(dataGridView);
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
			Name = "FormChooseInterviewers";
			Text = "ERROR";
			Load += FormChooseInterviewers_Load;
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
			Controls.SetChildIndex(dataGridView, 0);
			Controls.SetChildIndex(lblRowsInGrid, 0);
			((ISupportInitialize)dataGridView).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
