/*
 * Builds a wizard page where the user maps backed-up distribution lists onto lists on the
 * destination server. These are lists that are not selected for restore but are referenced by
 * selected handlers or interviewers. When the page becomes visible with an empty table,
 * LinksToBeResolved decides whether ReloadData should run. ReloadData runs BackgroundLoadData on a
 * task behind a splash screen, and AddListToGrid fills each row with an automatic mapping where
 * one can be found. Shown waits for _formLoaded and skips the page when no rows exist. OKToProceed
 * requires every row to be mapped, then writes each mapping into the backup database. _dataTable
 * is shared between the UI thread and the background tasks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Calranex.Utility;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Calranex.Unity.Connection.COBRASImport
{
	public partial class FormLinkResolutionDistributionLists : FrmWizardPageBase
    {
		/// <summary>
		/// Backing field for the Default property; the FormClosed handler resets it to null so the
		/// next Default call builds a fresh form.
		/// </summary>
		private static FormLinkResolutionDistributionLists _defaultInstance;

		/// <summary>
		/// Holds one row per unresolved list. An empty RemoteObjectId means the row is still
		/// unmapped, and RemoteDisplayName then holds "[UNMAPPED]".
		/// </summary>
		private DataTable _dataTable;
	    /// <summary>
	    /// Set by BackgroundLoadData or VisibleChanged; the Shown handler pumps messages until it
	    /// becomes true.
	    /// </summary>
	    private bool _formLoaded;

		private enum TableColumnNames
		{
			DisplayName,
			ObjectId,
			RemoteObjectId,
			RemoteDisplayName
		}

	    /// <summary>
	    /// Reads _dataTable rather than the grid, so it returns one entry per row, including
	    /// unmapped rows with an empty NewObjectId; it needs Load to have created the table first.
	    /// </summary>
	    public List<MappingObjectDetails>  GetMappings()
		{
		    List<MappingObjectDetails> oReturn = new List<MappingObjectDetails>();

		    foreach (DataRow oRow in _dataTable.Rows)
		    {
                MappingObjectDetails oSingleMapping = new MappingObjectDetails();
                oSingleMapping.OldObjectId = oRow[TableColumnNames.ObjectId.ToString()].ToString();
                oSingleMapping.OldObjectDescription = oRow[TableColumnNames.DisplayName.ToString()].ToString();
                oSingleMapping.NewObjectId = oRow[TableColumnNames.RemoteObjectId.ToString()].ToString();
                oSingleMapping.NewObjectDescription = oRow[TableColumnNames.RemoteDisplayName.ToString()].ToString();

                oReturn.Add(oSingleMapping);
		    }
            return oReturn;
		}

		public FormLinkResolutionDistributionLists()
		{
			// This call is required by the designer.
			InitializeComponent();
		}

		/// <summary>
		/// Called from Load before any row exists. The first call creates the table; Clear removes
		/// rows only, so the columns added below stay on the table.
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

			foreach (string sColumnName in Enum.GetNames(typeof (TableColumnNames)))
			{
				_dataTable.Columns.Add(sColumnName, typeof(string));
			}
		}

		/// <summary>
		/// Must run after DataSource is bound, because the grid columns addressed by name exist
		/// only once the table has generated them.
		/// </summary>
		private void UpdateGridDisplay()
		{
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up List Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing List Name on Connection";
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

		    // Sorting by backed-up name keeps the row order stable after each reload regardless of
		    // query order.
		    dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], System.ComponentModel.ListSortDirection.Ascending);
            dataGridView.ForceResize();
		}

		private void ReloadData()
		{
		    // Unbinding first keeps the grid from observing _dataTable while the background task
		    // clears and refills it.
		    dataGridView.DataSource = null;

		    FrmSplashScreen oSplashScreen = new FrmSplashScreen();

		    // The work starts in Shown so that the modal splash is already on screen; the loop
		    // waits in 50 ms slices and calls DoEvents so the UI keeps painting until the task
		    // ends.
		    oSplashScreen.Shown += delegate(object aSender, EventArgs aE)
		    {

		        Task oTask = Task.Factory.StartNew(BackgroundLoadData);
		        while (!oTask.Wait(50))
		        {
		            Application.DoEvents();
		        }
		        // Closing the splash ends ShowDialog, which is what lets execution reach the
		        // rebinding below.
		        oSplashScreen.Close();
		    };

		   
		    
            oSplashScreen.ShowDialog(this);

            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

	    /// <summary>
	    /// Runs on a pool thread. It refills _dataTable directly, calling AddListToGrid for each
	    /// list the query returns.
	    /// </summary>
	    private void BackgroundLoadData()
	    {
            _dataTable.Clear();

            // The unioned queries select lists not chosen for restore but used as recipient or
            // administrator by selected non-primary call handlers, as search scope by selected
            // name lookup handlers, or as recipient by selected interviewers. UNION drops
            // duplicates, so a list referenced twice yields one row.
            string sSqlStatement = "SELECT DL.Alias, DL.ObjectID, DL.DisplayName, DL.DTMFaccessID FROM PublicDistributionLists as DL INNER JOIN CallHandlers ON CallHandlers.RecipientObjectID=DL.ObjectID Where DL.Selected = False And CallHandlers.Selected = True AND CallHandlers.IsPrimary=false "; 
            sSqlStatement += "UNION SELECT DL.Alias, DL.ObjectID, DL.DisplayName, DL.DTMFaccessID FROM PublicDistributionLists as DL INNER JOIN CallHandlers ON CallHandlers.AdministratorObjectID=DL.ObjectID Where DL.Selected = False And CallHandlers.Selected = True AND CallHandlers.IsPrimary=false ";
            sSqlStatement += "UNION SELECT DL.Alias, DL.ObjectID, DL.DisplayName, DL.DTMFaccessID FROM PublicDistributionLists as DL INNER JOIN NameLookupHandlers ON NameLookupHandlers.SearchScopeObjectID=DL.ObjectID Where DL.Selected = False And NameLookupHandlers.Selected = True ";
            sSqlStatement += "UNION SELECT DL.Alias, DL.ObjectID, DL.DisplayName, DL.DTMFaccessID FROM PublicDistributionLists as DL INNER JOIN Interviewers ON Interviewers.RecipientObjectID=DL.ObjectID Where DL.Selected = False And Interviewers.Selected = True group by DL.Alias, DL.objectid, DL.DisplayName, DL.DTMFAccessID ";

            // The call handler owners table is queried only for backups above revision 47 taken
            // from Connection.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev > 47 && DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                sSqlStatement +=
                    "UNION SELECT DL.Alias, DL.ObjectID, DL.displayname, DL.DTMFaccessID FROM PublicDistributionLists as DL INNER JOIN ( CUC_CallHandlerOwners as CHO INNER JOIN callhandlers on CallHandlers.ObjectId=CHO.CallHandlerObjectID) on CHO.DistributionListObjectID=DL.objectid Where CallHandlers.Selected = true And DL.Selected = false AND CallHandlers.IsPrimary=false ";
            }
	        OleDbDataReader oSelectReader;

            DbFetchResult dbFetchResult = DirectoryBackupDatabaseFunctions.FillDataReader(sSqlStatement, out oSelectReader);
            if (dbFetchResult.Successful)
            {
                while (oSelectReader.Read())
                {
                    AddListToGrid(oSelectReader["ObjectId"].ToString(), oSelectReader["DisplayName"].ToString());
                }
            }
            else
            {
                // On failure the table stays empty, yet _formLoaded is still set below so the
                // Shown loop cannot wait forever.
                Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionDistributionLists:" + dbFetchResult, true, true, false, false, false, false, false);
            }

	        _formLoaded = true;
	    }

		/// <summary>
		/// Runs the same conditions as BackgroundLoadData, but as counts, and stops at the first
		/// non-zero one. The owners check here tests only the revision, not IsConnection.
		/// </summary>
		private bool LinksToBeResolved()
		{
            if (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM PublicDistributionLists as DL INNER JOIN CallHandlers ON CallHandlers.RecipientObjectID=DL.ObjectID Where DL.Selected = False And CallHandlers.Selected = True AND CallHandlers.IsPrimary=false ") > 0)
                return true;

            if (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM PublicDistributionLists as DL INNER JOIN CallHandlers ON CallHandlers.AdministratorObjectID=DL.ObjectID Where DL.Selected = False And CallHandlers.Selected = True AND CallHandlers.IsPrimary=false ") > 0)
                return true;

            if (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM PublicDistributionLists as DL INNER JOIN NameLookupHandlers ON NameLookupHandlers.SearchScopeObjectID=DL.ObjectID Where DL.Selected = False And NameLookupHandlers.Selected = True ") > 0)
                return true;

            if (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM PublicDistributionLists as DL INNER JOIN Interviewers ON Interviewers.RecipientObjectID=DL.ObjectID Where DL.Selected = False And Interviewers.Selected = True") > 0)
                return true;

		    if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev > 47 && DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM PublicDistributionLists as DL INNER JOIN ( CUC_CallHandlerOwners as CHO INNER JOIN callhandlers on CallHandlers.ObjectId=CHO.CallHandlerObjectID) on CHO.DistributionListObjectID=DL.objectid Where CallHandlers.Selected = true And DL.Selected = false AND CallHandlers.IsPrimary=false ") > 0)
		        return true;

		    return false;

		}

		/// <summary>
		/// Every row starts unmapped, then resolution stops at the first step that succeeds.
		/// Standalone-to-tenant restores stay unmapped. An explicit connection pair is used next,
		/// then a mapping saved earlier in the backup database, then an exact case-insensitive name
		/// match on the destination.
		/// </summary>
		private void AddListToGrid(string pObjectId, string pDisplayName, string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "")
		{
			DataRow oNewRow = _dataTable.Rows.Add();

			oNewRow[TableColumnNames.DisplayName.ToString()] = pDisplayName;
			oNewRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
			oNewRow[TableColumnNames.RemoteObjectId.ToString()] = "";
			oNewRow[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) return;

            if (!string.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                oNewRow[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                oNewRow[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
                return;
            }

	        string sObjectId;
	        string sDisplayName;
	        string sDtmfId;

	        if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, UnityObjectType.DistributionList, out sObjectId, out sDisplayName, out sDtmfId))
	        {
                oNewRow[TableColumnNames.RemoteObjectId.ToString()] = sObjectId;
                oNewRow[TableColumnNames.RemoteDisplayName.ToString()] = sDisplayName;
                return;
	        }

		    // Example: backup "Sales Team" with no saved mapping and destination "sales team" both
		    // compare as "sales team". The row takes the destination ObjectId but keeps showing
		    // the backed-up name.
		    string sQuery = string.Format("SELECT ObjectId from vw_DistributionList WHERE fn_tolower(DisplayName)::varchar(64)='{0}'", pDisplayName.QuerySafe().ToLower());
		    sObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(sQuery);

            if (!string.IsNullOrEmpty(sObjectId))
            {
                oNewRow[TableColumnNames.RemoteObjectId.ToString()] = sObjectId;
                oNewRow[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
                return;
            }
		}

		/// <summary>
		/// Checks grid rows, not the table. The first row with an empty RemoteObjectId becomes
		/// current and blocks the wizard, so in standalone-to-tenant mode each row must be picked
		/// by hand.
		/// </summary>
		public override bool OKToProceed()
		{
			// validate
			foreach (DataGridViewRow oRow in dataGridView.Rows)
			{
                if (string.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
				{
					dataGridView.CurrentCell = oRow.Cells[0];
					MessageBox.Show("You must provide mappings for all rows before continuing");
					return false;
				}
			}
            // The update runs behind the splash in the same way ReloadData loads. True is returned
            // only after ShowDialog ends, which happens once the task has finished.
            FrmSplashScreen oSplashScreen = new FrmSplashScreen {SplashLabelText = "Updating Data"};

            UseWaitCursor = true;

            oSplashScreen.Shown += delegate(object aSender, EventArgs aE)
            {

                Task oTask = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);
                while (!oTask.Wait(50))
                {
                    Application.DoEvents();
                }
                oSplashScreen.Close();
                // Restored inside the handler because that is where the background work is known
                // to be done.
                UseWaitCursor = false;
            };



            oSplashScreen.ShowDialog(this);
			return true;
		}

	    /// <summary>
	    /// Writes every row, with the positional "?" parameters filled in order: destination id
	    /// first, then the backup ObjectId that selects the record.
	    /// </summary>
	    private void BackgroundUpdateOfBackupDb()
	    {
            string sSqlStatement = "UPDATE PublicDistributionLists SET NewObjectId=? WHERE ObjectId=?";
            foreach (DataRow row in _dataTable.Rows)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(sSqlStatement, row[TableColumnNames.RemoteObjectId.ToString()].ToString(), row[TableColumnNames.ObjectId.ToString()].ToString());
            }
	    }

	    public override void ButtonPrevious_Click(object sender, EventArgs e)
	    {
            // Emptying the table makes VisibleChanged reload when the user comes forward to this
            // page again.
            _dataTable.Clear();
	        base.ButtonPrevious_Click(sender, e);
	    }

	    private void FormLinkResolutionDistributionLists_Load(object sender, EventArgs e)
	    {
	        Logger.Log("Entering FormLinkResolutionDistributionLists", true, true, false, false, false, false, false);
	        InitalizeDataTable();
	    }

	    private void ButtonRefresh_Click(object sender, EventArgs e)
	    {
	        _dataTable.Clear();
	        ReloadData();
	    }

        /// <summary>
        /// Copies the current row's destination id and name into every row whose RemoteObjectId is
        /// empty. Rows that already have a mapping are left as they are.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            if (dataGridView.CurrentRow == null)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
                return;
            }
			
            string sObjectIdToCopy = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            string sDisplayNameToCopy = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();

            foreach (DataGridViewRow oRow in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = sObjectIdToCopy;
                    oRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = sDisplayNameToCopy;
                    // Passing column 0 triggers the row recoloring branch of the formatting
                    // handler, so the copied rows turn green at once.
                    DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, oRow.Index, null, null, null));
                }
            }
        }

	    /// <summary>
	    /// Loads only on becoming visible with an empty table, so revisiting the page keeps the
	    /// user's edits. _formLoaded is set even when nothing needs resolving.
	    /// </summary>
	    private void FormLinkResolutionDistributionLists_VisibleChanged(object sender, EventArgs e)
	    {
	        if (!Visible) return;
	        if (_dataTable.Rows.Count > 0) return;


	        if (LinksToBeResolved())
	        {
	            ReloadData();
	        }

	        _formLoaded = true;
	    }

	    /// <summary>
	    /// Runs on the UI thread, so Sleep plus DoEvents lets VisibleChanged or the load finish. An
	    /// empty table advances the wizard automatically, skipping this page.
	    /// </summary>
	    private void FormLinkResolutionDistributionLists_Shown(object sender, EventArgs e)
	    {
	        while (!_formLoaded)
	        {
	            Thread.Sleep(50);
	            Application.DoEvents();
	        }

	        if (_dataTable.Rows.Count == 0)
	        {
	            ButtonNext_Click(this, new EventArgs());
	        }
	    }


	    /// <summary>
	    /// Whole-row coloring is done only while column 0 formats, to avoid repeating it per cell.
	    /// Red marks "[UNMAPPED]" and green marks anything else; exceptions are written to the
	    /// console and otherwise ignored.
	    /// </summary>
	    private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			try
			{
				if (e.ColumnIndex == 0)
				{
					//get the current row
					DataGridViewRow oRow = dataGridView.Rows[e.RowIndex];

					//Style the row

                    if (oRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                    {
                        oRow.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else
                    {
                        oRow.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }
			}
			catch (Exception oException)
			{
				Console.WriteLine(oException);
			}
		}

		/// <summary>
		/// A cancelled picker leaves the row unchanged. Otherwise the picked list is written to the
		/// current row, which becomes the source for copying to unmapped rows.
		/// </summary>
		private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
            using (FrmSelectObjectFromConnection oFrmSelectObject = new FrmSelectObjectFromConnection(SearchObjectType.DistributionList, 0, false, ""))
            {
                if (oFrmSelectObject.ShowDialog() == DialogResult.Cancel) return;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = oFrmSelectObject.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = oFrmSelectObject.TargetDisplayName;
                buttonCopyToAllUnmappedRows.Enabled = true;
            }
		}

		/// <summary>
		/// Enables copying only when the selected row has a destination id. The DataSource check
		/// ignores selection events fired while ReloadData has the grid unbound.
		/// </summary>
		private void DataGridView_SelectionChanged(object sender, EventArgs e)
		{
            if (dataGridView.SelectedRows.Count < 1) return;
            if (dataGridView.DataSource == null) return;

            DataGridViewRow oRow = dataGridView.SelectedRows[0];

            buttonCopyToAllUnmappedRows.Enabled = !string.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
		}
	}
}
