/*
 * Wizard page that checks the call handlers chosen for restore from a backup database against the
 * destination server before they are imported. When the page becomes visible, ReloadData fills the
 * partition list, finds a default partition and runs BackgroundLoadData on a worker task behind a
 * splash dialog. That task matches each handler against the destination by name, extension and
 * partition, and adds it to _dataTable as a create-new, conflict or overwrite row. Selecting a row
 * loads it into the edit box below the grid, where the user saves it as a new handler or picks an
 * existing one to overwrite. OKToProceed blocks while any row is in conflict, then writes every
 * row's outcome back into the backup's CallHandlers table, and GetMappings returns the same rows
 * as old-to-new pairs.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Unity.Connection;
using Calranex.Utility;

#endregion

namespace Calranex.Unity.Connection.COBRASImport
{
  public class FormConflictResolutionCallHandlers : FrmWizardPageBase
  {
    #region MEMBER VARIABLES

    /// <summary>
    /// Backing field for Default. It is cleared when the form closes, so the next call to Default
    /// builds a fresh form.
    /// </summary>
    private static FormConflictResolutionCallHandlers _defaultInstance;

    /// <summary>
    /// Column names of _dataTable, and so of the bound grid columns, in this order. IsTemplate must
    /// stay first because DataGridView_CellFormatting colours a row when column index 0 is
    /// formatted. The Remote* columns describe the handler on the destination server; the others
    /// describe the handler in the backup.
    /// </summary>
    private enum TableColumnNames
    {
      IsTemplate,
      DtmfAccessId,
      DisplayName,
      Status,
      HandlerState,
      ObjectId,
      RemoteObjectId,
      PartitionObjectId,
      RemotePartitionObjectId,
      RemoteDisplayName,
      RemoteDtmfAccessId
    }

    /// <summary>
    /// Outcome chosen for a row, stored in the HandlerState column and later read back by comparing
    /// the cell's text with these names.
    /// </summary>
    private enum RowState
    {
      Conflict = 1,
      CreateNew = 2,
      OverwriteExisting = 3
    }

    /// <summary>
    /// Result of ConflictsInConnectionDatabase. AddHandlerToGrid maps NoMatch to CreateNew,
    /// Conflict to Conflict and FullMatch to OverwriteExisting.
    /// </summary>
    private enum MatchType
    {
      NoMatch = 0,
      Conflict = 1,
      FullMatch = 2
    }

    /// <summary>
    /// One row per selected handler. It is built in the Load handler and is the grid's DataSource
    /// once a load has finished.
    /// </summary>
    private DataTable _dataTable;

    /// <summary>
    /// ObjectId of the selected row. ConflictsInAccessDatabase uses it to leave the row's own
    /// backup record out of the duplicate checks.
    /// </summary>
    private string _currentlySelectedObjectId;

    /// <summary>
    /// Partition of the call handler template picked on the template page. Rows use it when no
    /// mapped or matched partition is found, and it is the combo's fallback when a row has no
    /// partition.
    /// </summary>
    private string _defaultPartitionObjectId;

    private IContainer components;
    private CustomDataGridView dataGridView;
    private GroupBox grpUpdateBox;
    private RadioButton radioStateOverwriteExisting;
    private RadioButton radioStateCreateNew;
    private RadioButton radioStateInConflict;
    private ComboBox comboNewPartition;
    private Label labelNewPartition;
    private TextBox textNewDisplayName;
    private TextBox textNewExtension;
    private Label labelNewDisplayName;
    private Label labelNewExtension;
    private Button buttonRefresh;
    private Button buttonSave;
    private Button buttonSelectItemToOverwrite;
    private Label labelOverwritePartition;
    private TextBox textOverwriteDisplayName;
    private TextBox textOverwriteExtension;
    private Label labelOverwriteDisplayName;
    private Label labelOverwriteExtension;
    private TextBox textOverwritePartition;
    private CheckBox checkIsTemplate;

    #endregion

    #region PROPERTIES

    public static FormConflictResolutionCallHandlers Default
    {
      get
      {
        // Built lazily on first access. The FormClosed hook sets the field back to null so that a
        // closed, disposed form is never handed out again.
        if (_defaultInstance == null)
        {
          _defaultInstance = new FormConflictResolutionCallHandlers();

          _defaultInstance.FormClosed +=
            DefaultInstance_FormClosed;
        }

        return _defaultInstance;
      }
    }

    #endregion
    
    #region METHODS

    private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
    {
      _defaultInstance = null;
    }

    public FormConflictResolutionCallHandlers()
    {
      InitializeComponent();
      // Setting a minimum scroll height equal to the designed client height turns on scrolling, so
      // the edit box stays reachable when the window is made shorter; width 0 sets no horizontal
      // minimum.
      AutoScrollMinSize = new Size(0, ClientSize.Height);
    }

    /// <summary>
    /// Turns each grid row into a mapping from the backup handler (ObjectId, DisplayName,
    /// DtmfAccessId) to its destination counterpart (the Remote* columns). Rows saved or loaded as
    /// new carry an empty RemoteObjectId.
    /// </summary>
    public List<MappingObjectDetails> GetMappings()
    {
      List<MappingObjectDetails> mappings = new List<MappingObjectDetails>();

      foreach (DataRow row in _dataTable.Rows)
      {
        MappingObjectDetails newMapping = new MappingObjectDetails();

        newMapping.OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString();
        newMapping.OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString();
        newMapping.OldObjectExtension = row[TableColumnNames.DtmfAccessId.ToString()].ToString();
        // The IsTemplate column is typed bool, so the cell's text is the bool's name before ToBool
        // converts it back.
        newMapping.IsTemplate = StringExtensions.ToBool(row[TableColumnNames.IsTemplate.ToString()].ToString());

        newMapping.NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString();
        newMapping.NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString();
        
        //intentionally pass the partition object id not the name
        newMapping.NewObjectPartitionObjectId = row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString();
        newMapping.NewObjectExtension = row[TableColumnNames.RemoteDtmfAccessId.ToString()].ToString();

        mappings.Add(newMapping);
      }

      return mappings;
    }

    /// <summary>
    /// Builds the table schema from TableColumnNames in declaration order: IsTemplate as a bool
    /// column so the grid can show and sort it as a check box, and every other column as text.
    /// </summary>
    private void InitalizeDataTable()
    {
      if (_dataTable == null)
        _dataTable = new DataTable();

      else
        _dataTable.Clear();

      // Makes string sorting and filtering on the table ignore case, which affects the DisplayName
      // sort in UpdateGridDisplay.
      _dataTable.CaseSensitive = false;

      foreach (string columnName in Enum.GetNames(typeof (TableColumnNames)))
        if (columnName.Equals(TableColumnNames.IsTemplate.ToString()))
          _dataTable.Columns.Add(columnName, typeof (bool));

        else
          _dataTable.Columns.Add(columnName, typeof (string));
    }

    /// <summary>
    /// Runs after the table is rebound, because the grid generates its columns from the table and
    /// these lookups by name need those columns to exist.
    /// </summary>
    private void UpdateGridDisplay()
    {
      dataGridView.Columns[TableColumnNames.DtmfAccessId.ToString()].HeaderText = "Extension";
      dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Display Name";
      dataGridView.Columns[TableColumnNames.Status.ToString()].HeaderText = "Status";
      dataGridView.Columns[TableColumnNames.IsTemplate.ToString()].HeaderText = "Template";
      dataGridView.Columns[TableColumnNames.IsTemplate.ToString()].SortMode = DataGridViewColumnSortMode.Automatic;
      // Moves the template column to the left of the display only; its column index stays 0, which
      // DataGridView_CellFormatting relies on.
      dataGridView.Columns[TableColumnNames.IsTemplate.ToString()].DisplayIndex = 0;

      // Only the template flag, extension, display name and status stay visible. Ids, partitions,
      // remote values and the raw state are kept for the code only.
      dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
      dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
      dataGridView.Columns[TableColumnNames.RemotePartitionObjectId.ToString()].Visible = false;
      dataGridView.Columns[TableColumnNames.PartitionObjectId.ToString()].Visible = false;

      dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].Visible = false;
      dataGridView.Columns[TableColumnNames.RemoteDtmfAccessId.ToString()].Visible = false;

      dataGridView.Columns[TableColumnNames.HandlerState.ToString()].Visible = false;

      dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
      dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

      dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()],
        ListSortDirection.Ascending);
      dataGridView.ForceResize();
    }

    /// <summary>
    /// Loads every selected handler into the grid. The grid stays unbound while rows are added on
    /// the worker task and is rebound once the splash dialog closes.
    /// </summary>
    private void ReloadData()
    {
      dataGridView.DataSource = null;

      //set dropdowns
      if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || 
          GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
      {
        string strQuery = string.Empty;        
        strQuery = GlobalItems.GetQureyForTenantPartition();
        if (string.IsNullOrEmpty(strQuery))
        {
          // On an empty subquery the method stops before loading, so the grid stays unbound and
          // the page shows no rows.
          Logger.Log("(error) empty sql query returned by GetQureyForTenantPartition in " +
                     "ReloadData on FormConflictResolutionCallHandlers.cs. Please don't continue.", true, true, false,
            false, true, false, false);
          return;
        }
        GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(
          comboNewPartition, "vw_partition", "Name",
          "ObjectId", false, "ObjectId IN " + strQuery, "", true);
      }
      else
      {
        GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(
          comboNewPartition, "vw_partition", "Name",
          "ObjectId", true, "", "", true);
      }


      // Looks up the partition of the call handler template chosen on the template page. Without
      // it no default partition exists, so loading stops and logs.
      string strDefaultRobot = FormChooseTemplates.Default.GetCallHandlerTemplateObjectId;
      this._defaultPartitionObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(
        "SELECT PartitionObjectID FROM vw_callHandlerTemplate WHERE ObjectId=?", false, "", strDefaultRobot);
      if (string.IsNullOrEmpty(this._defaultPartitionObjectId))
      {
        Logger.Log("no data found fetching default partition for new handler creation in " +
                   "ReloadData on FormConflictResolutionCallHandler.cs", true, true, false, false, false, false, false);
        return;
      }
      FrmSplashScreen splash = new FrmSplashScreen();
      FrmSplashScreen oSplashScreen = splash;
      // When the modal splash appears, the load runs on a worker task while this handler polls
      // every 50 ms and pumps messages so the splash keeps repainting. Closing the splash ends
      // ShowDialog, and only then is the table bound to the grid.
      oSplashScreen.Shown +=
        delegate
        {
          Task task1 = Task.Factory.StartNew(() => this.BackgroundLoadData(this._defaultPartitionObjectId, splash));
          while (!task1.Wait(50))
          {
            Application.DoEvents();
          }
          splash.Close();
        };

      oSplashScreen.ShowDialog(this);

      dataGridView.DataSource = _dataTable;
      UpdateGridDisplay();
    }

    /// <summary>
    /// Runs on the worker task. For each handler selected on the choose-handlers page it works out
    /// a destination partition, checks the destination for a match in that partition, and adds a
    /// row through AddHandlerToGrid.
    /// </summary>
    private void BackgroundLoadData(string pPartitionObjectId, FrmSplashScreen pSplash)
    {
      _dataTable.Clear();

      int count = 0;

      //for each selected item, add source and target to grid and indicate status
      foreach (ObjectDetails chosenItem in FormChooseHandlers.Default.GetSelectedHandlers())
      {
        count += 1;
        // Shows progress on the splash, e.g. "Handler #3" while the third handler is processed.
        pSplash.SplashLabelText = "Handler #" + count;

        string strConnectionPartition = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(
          "SELECT PartitionObjectID FROM CallHandlers WHERE ObjectId=?", true, "", 
            chosenItem.ObjectId);

        //get a new Partition Object ID for the backup system
        if (string.IsNullOrEmpty(strConnectionPartition))
        {
          //this should never happen unless there is something wrong with the source connection
          strConnectionPartition = pPartitionObjectId;
        }
        else
        {
          string strNewPartitionObjectId;
          // Translates the backup partition id to the destination partition it was mapped to. If
          // the partition has no mapping, the default template partition is used instead.
          if (DirectoryBackupDatabaseFunctions.GetNewObjectId(strConnectionPartition, UnityObjectType.Partition,
            out strNewPartitionObjectId, true))
          {
            strConnectionPartition = strNewPartitionObjectId;
          }
          else //partition has not been mapped
          {
            strConnectionPartition = pPartitionObjectId;
          }
        }

        string strOverwriteName;
        string strOverwriteObjectId;
        string strOverwriteExtension;
        string strOverwritePartition;
        string strOverwriteDescription;
        MatchType match = ConflictsInConnectionDatabase(chosenItem.DisplayName,
          chosenItem.DtmfAccessId, strConnectionPartition, chosenItem.IsTemplate,
          out strOverwriteDescription, out strOverwriteObjectId, out strOverwriteName,
          out strOverwriteExtension, out strOverwritePartition);

        // For a full match this becomes the matched handler's partition. For a conflict the out
        // value is empty, so AddHandlerToGrid later falls back to the default partition.
        if (!match.Equals(MatchType.NoMatch))
          strConnectionPartition = strOverwritePartition;

        AddHandlerToGrid(chosenItem.ObjectId,
          chosenItem.DtmfAccessId, chosenItem.DisplayName, chosenItem.IsTemplate, 
          strOverwriteObjectId, strOverwriteName, strOverwriteExtension,
          strConnectionPartition, strOverwriteDescription, match);
      }
    }
    
    /// <summary>
    /// Checks the destination server for a handler that clashes with the given name, extension and
    /// partition, and fills the out values with the handler to overwrite on a full match. A match
    /// needs the same lowercased display name in the same partition. Example: "Sales" x1234 against
    /// an existing "sales" x1234 gives FullMatch with description "Sales x1234". Against "sales"
    /// x5555 it gives Conflict with "existing call handler named: Sales x 5555". With no name
    /// match, an extension already used in the partition still gives Conflict.
    /// </summary>
    private MatchType ConflictsInConnectionDatabase(string pName, string pDtmfAccessId,
      string pPartitionObjectId, bool pIsTemplate, out string pMatchDescription,
      out string pOverwriteObjectId, out string pOverwriteDisplayName,
      out string pOverwriteExtension, out string pOverwritePartition)
    {
      pOverwriteObjectId = "";
      pOverwriteDisplayName = "";
      pOverwriteExtension = "";
      pOverwritePartition = "";
      pMatchDescription = "";

      string strQuery;
      DataTable matchingHandlersTable;


      if (pIsTemplate)
      {
        // Templates have no extension, so the query returns an empty DTMFAccessId. A template with
        // the same name then matches fully whenever the template's own extension is empty.
        strQuery = "Select ObjectId, DisplayName, '' as DTMFAccessId, PartitionObjectID " +
                   "from vw_CallHandlertemplate " +
                   "WHERE fn_tolower(displayname)::varchar(64) =? and PartitionObjectId=?";
      }
      else
      {
        strQuery = "Select ObjectId, DisplayName, DTMFAccessId, PartitionObjectID " +
                   "from vw_CallHandler " +
                   "WHERE fn_tolower(displayname)::varchar(64) =? and PartitionObjectId=?";
      }

      // The name is lowercased here to compare with fn_tolower on the server side. Null name or
      // partition become empty strings so the parameters are never null.
      DbFetchResult result = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(strQuery, 
        out matchingHandlersTable, false, (pName ?? string.Empty).ToLower(), pPartitionObjectId ?? string.Empty);

      // A failed query is reported as a Conflict, with the error text as the description, so the
      // row cannot pass until the user resolves it.
      if (!result.Successful)
      {
        pMatchDescription = "(error) checking for name conflict in ConflictsInConnectionDatabase " +
          "on FormConflcitResoltionCallHandler.cs:" + result;
        Logger.Log(pMatchDescription, true, true, false, false, false, false, false);
        return MatchType.Conflict;
      }

      // Any row whose extension equals the given one exactly is a full match, and it stops the
      // search.
      foreach (DataRow row in matchingHandlersTable.Rows)
      {

        if (row["DTMFAccessId"].ToString().Equals(pDtmfAccessId))
        {
          pMatchDescription = pName;

          if (pDtmfAccessId.Length > 0)
            pMatchDescription += " x" + pDtmfAccessId;

          pOverwriteExtension = row["DTMFAccessId"].ToString();

          pOverwriteDisplayName = row["DisplayName"].ToString();

          pOverwriteObjectId = row["ObjectId"].ToString();

          pOverwritePartition = row["PartitionObjectId"].ToString();

          return MatchType.FullMatch;
        }
      }

      // Same name but a different extension. The description quotes the first such handler.
      if (matchingHandlersTable.Rows.Count > 0)
      {
        pMatchDescription = String.Format("existing call handler named: {0}", pName);

        if (matchingHandlersTable.Rows[0]["DTMFAccessID"].ToString().Length > 0)
          pMatchDescription += " x " + matchingHandlersTable.Rows[0]["DTMFAccessID"];

        return MatchType.Conflict;
      }

      // No extension to check, so a handler with a new name and no extension is always created
      // new.
      if (pDtmfAccessId.Length == 0) return MatchType.NoMatch;

      // ExtensionExists writes the owner of the extension into the description, which is then
      // given an "extension of " prefix.
      if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.ExtensionExists(pDtmfAccessId,
        pPartitionObjectId, out pMatchDescription))
      {
        pMatchDescription = "extension of " + pMatchDescription;

        return MatchType.Conflict;
      }

      return MatchType.NoMatch;
    }

    /// <summary>
    /// Checks the backup database for other objects marked for restore that would clash with the
    /// given values once restored. It returns true on the first clash, with a long message for a
    /// dialog and a short one. The extension is checked against call handlers, subscribers,
    /// interviewers, name lookup handlers and distribution lists placed in the same new partition,
    /// in that order. The display name is checked against other call handlers of the same template
    /// kind in any partition.
    /// </summary>
    private bool ConflictsInAccessDatabase(string pExtension, string pPartitionObjectId,
      string pDisplayName, bool pIsTemplate, string pExcludeObjectId, out string strError,
      out string strShortError)
    {
      strError = "";
      strShortError = "";

      string strQuery;
      string strName;


      //name is irrelevant for parent handlers or templates
      if (!string.IsNullOrEmpty(pExtension))
      {
        // Primary handlers and the handler being edited are left out, so a record never clashes
        // with itself.
        strQuery =
          "SELECT TextName FROM CallHandlers WHERE Selected=true AND IsPrimary=0 AND " +
          "ObjectId <> ? AND DTMFAccessID=? AND NewPartitionObjectID=?";


        strName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(strQuery, true, "", pExcludeObjectId, pExtension,
          pPartitionObjectId);


        if (strName.Length > 0)
        {
          strError = "The extension number conflicts with a call handler set to be restored from backup into " +
                     "the selected partition - display name =" + strName;

          strShortError = "Extension, call handler: " + strName;
          return true;
        }

        strQuery =
          "SELECT DisplayName FROM Subscribers WHERE Selected=true AND DTMFAccessID=? AND " +
          "NewPartitionObjectID=?";

        strName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(strQuery, true, "", pExtension,
          pPartitionObjectId);


        if (strName.Length > 0)
        {
          strError = "The extension number conflicts with a subscriber set to be restored from backup " +
                     "into the selected partition - display name =" + strName;

          strShortError = "Extension, subscriber: " + strName;
          return true;
        }

        strQuery =
          "SELECT DisplayName FROM Interviewers WHERE Selected=true AND DTMFAccessID=? AND " +
          "NewPartitionObjectID=?";

        strName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(strQuery, true, "", pExtension,
          pPartitionObjectId);


        if (strName.Length > 0)
        {
          strError = "The extension number conflicts with an interview handler set to be restored from " +
                     "backup into the selected partition - display name =" + strName;

          strShortError = "Extension, interviewer: " + strName;
          return true;
        }

        strQuery =
          "SELECT DisplayName FROM NameLookupHandlers WHERE Selected=true AND DTMFAccessID=? AND " +
          "NewPartitionObjectID=?";

        strName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(strQuery, true, "", pExtension,
          pPartitionObjectId);


        if (strName.Length > 0)
        {
          strError = "The extension number conflicts with a name lookup handler set to be restored from backup " +
                     "into the selected partition - display name =" + strName;

          strShortError = "Extension, name lookup handler: " + strName;
          return true;
        }

        strQuery =
          "SELECT DisplayName FROM PublicDistributionLists WHERE Selected=true AND DTMFAccessID=? AND " +
          "NewPartitionObjectID=?";

        strName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(strQuery, true, "", pExtension,
          pPartitionObjectId);


        if (strName.Length > 0)
        {
          strError = "The extension number conflicts with a distribution list set to be restored " +
                     "from backup into the selected partition - display name =" + strName;

          strShortError = "Extension, distribution list: " + strName;
          return true;
        }
      }

      // The name check takes no partition, so two selected handlers with equal names clash even
      // when they go to different partitions.
      if (pIsTemplate)
      {
        strQuery =
          "SELECT TextName FROM CallHandlers WHERE Selected=true AND IsPrimary=0 AND " +
          "IsTemplate=1 AND ObjectId <> ? AND TextName=?";
      }
      else
      {
        strQuery =
          "SELECT TextName FROM CallHandlers WHERE Selected=true AND IsPrimary=0 AND " +
          "IsTemplate=0 AND ObjectId <> ? AND TextName=?";
      }

      strName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(strQuery, true, "", 
        pExcludeObjectId, pDisplayName);


      if (strName.Length > 0)
      {
        strError = "The display name conflicts with another call handler set to be restored from backup";

        strShortError = "Display name of another call handler set to be restored";
        return true;
      }

      return false;
    }

    /// <summary>
    /// Adds one row for a backup handler together with the destination handler it matched, if any.
    /// Any exception is logged and, under a debugger, breaks into it; it does not stop the load.
    /// </summary>
    private void AddHandlerToGrid(string pObjectId, string pDtmfAccessId,
      string pName, bool pIsTemplate, string pConnectionObjectId, string pConnectionDisplayName,
      string pConnectionExtension, string pConnectionPartitionObjectId, string pOverwriteDescription,
      MatchType pMatchType)
    {
      try
      {
        // An empty partition, e.g. from a Conflict match, falls back to the default template
        // partition.
        if (pConnectionPartitionObjectId.Length == 0)
          pConnectionPartitionObjectId = _defaultPartitionObjectId;

        // Rows.Add() with no values appends a row at once; its cells are filled in below.
        DataRow newRow = _dataTable.Rows.Add();
        newRow[TableColumnNames.DisplayName.ToString()] = pName;
        newRow[TableColumnNames.DtmfAccessId.ToString()] = pDtmfAccessId;
        newRow[TableColumnNames.ObjectId.ToString()] = pObjectId;

        newRow[TableColumnNames.IsTemplate.ToString()] = pIsTemplate;
        newRow[TableColumnNames.RemoteObjectId.ToString()] = pConnectionObjectId;
        newRow[TableColumnNames.RemoteDisplayName.ToString()] = pConnectionDisplayName;
        newRow[TableColumnNames.RemoteDtmfAccessId.ToString()] = pConnectionExtension;
        newRow[TableColumnNames.RemotePartitionObjectId.ToString()] = pConnectionPartitionObjectId;

        if (pMatchType.Equals(MatchType.NoMatch))
        {
          newRow[TableColumnNames.HandlerState.ToString()] = RowState.CreateNew;
          newRow[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
        }
        else if (pMatchType.Equals(MatchType.Conflict))
        {
          newRow[TableColumnNames.HandlerState.ToString()] = RowState.Conflict;
          newRow[TableColumnNames.Status.ToString()] = "[CONFLICT] " + pOverwriteDescription;
        }
        else //overwrite existing
        {
          newRow[TableColumnNames.HandlerState.ToString()] = RowState.OverwriteExisting;
          newRow[TableColumnNames.Status.ToString()] = "[OVERWRITE] " + pOverwriteDescription;
        }
      }
      catch (Exception e)
      {
        Logger.Log("(error) adding call handler to grid, name=" + pName +
                   ", Name=" + pName + "\r\nerror=" + e.Message, true, true, false, false, true, false, false);

        if (System.Diagnostics.Debugger.IsAttached)
          System.Diagnostics.Debugger.Break();
      }
    }

    /// <summary>
    /// Wizard gate for the Next button. It first deals with unsaved edits, then refuses while any
    /// row is still in conflict, and finally writes every row to the backup behind a splash dialog
    /// before returning true.
    /// </summary>
    public override bool OKToProceed()
    {
      if (buttonSave.Enabled)
      {
        if (MessageBox.Show(
          "There are unsaved edits - press 'NO' to discard the changes and move to the next page " +
          "or press 'YES' to save the changes first", "Save Pending Changes?", MessageBoxButtons.YesNo,
          MessageBoxIcon.Question) == DialogResult.Yes)
        {
          // Saving can fail validation. In that case Save stays enabled and the page does not move
          // on.
          ButtonSave_Click(this, new EventArgs());

          if (buttonSave.Enabled) return false;
        }
        else
        {
          //throw on to the same row as before
          DataGridView_SelectionChanged(this, new EventArgs());
          // Reloading the selected row puts the stored values back into the edit controls. Those
          // assignments re-enable Save through the change events, so it is switched off again
          // here.
          buttonSave.Enabled = false;
        }
      }

      // make sure there aren't any unresolved conflicts
      foreach (DataGridViewRow eachRow in dataGridView.Rows)
      {

        // Selects the first row still in conflict so the user can see which one needs resolving.
        if (eachRow.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(
          RowState.Conflict.ToString()))
        {
          dataGridView.CurrentCell = eachRow.Cells[0];
          MessageBox.Show("You must resolve all conflicts before proceeding");
          return false;
        }
      }

      // so load it up, save it off, and proceed
      FrmSplashScreen splash = new FrmSplashScreen();
      FrmSplashScreen oSplashScreen = splash;
      oSplashScreen.SplashLabelText = "Updating Data";
      this.UseWaitCursor = true;

      // Same pattern as ReloadData: the backup update runs on a worker task while the splash pumps
      // messages, and the wait cursor is cleared when the task ends.
      oSplashScreen.Shown +=
        (a, e) =>
        {
          Task task1 = Task.Factory.StartNew(this.BackgroundUpdateOfBackupDb);
          while (!task1.Wait(50))
          {
            Application.DoEvents();
          }
          splash.Close();
          this.UseWaitCursor = false;
        };

      oSplashScreen.ShowDialog(this);

      return true;
    }

    /// <summary>
    /// Clears the New flag on every CallHandlers record in the backup first, so only rows that this
    /// page marks CreateNew end up flagged. Overwrite and conflict rows are written with New=false.
    /// </summary>
    private void BackgroundUpdateOfBackupDb()
    {
      DirectoryBackupDatabaseFunctions.ExecuteNonQuery(
       "UPDATE CallHandlers SET new=false");

      foreach (DataRow row in _dataTable.Rows)
      {
        bool blnCreateAsNew = row[TableColumnNames.HandlerState.ToString()].ToString().Equals(
          RowState.CreateNew.ToString());

        UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(),
          row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
          row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(),
          row[TableColumnNames.DtmfAccessId.ToString()].ToString(),
          row[TableColumnNames.DisplayName.ToString()].ToString(), blnCreateAsNew);
      }
    }

    /// <summary>
    /// Writes one row's outcome into the backup record with the given ObjectId. The parameters are
    /// passed in the order of the placeholders: New, NewObjectId, NewPartitionObjectID,
    /// DTMFAccessId, TextName, then ObjectId. A failed update is only logged.
    /// </summary>
    private void UpdateBackupDataRecord(string pMdbObjectId, string pCxnObjectId,
      string pNewPartitionObjectId, string pDtmfAccessId, string pTextName, bool pCreateAsNew)
    {

      bool result = DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CallHandlers " + 
        "SET New=?, NewObjectId=?, NewPartitionObjectID=?, DTMFAccessId=?, TextName=? " +
        "WHERE ObjectId=?",

        pCreateAsNew,
        pCxnObjectId,
        pNewPartitionObjectId,
        pDtmfAccessId,
        pTextName,
        pMdbObjectId);


      if (!result)
        Logger.Log("(error) updating the MDB backup file in UpdateBackupDataRecord on FormConflictResolutionCallHandlers.cs", 
          true, true, false, false, false, false, false);
    }
    
    #region CONTROL EVENTS

    private void FormConflictResolutionCallHandlers_Load(object sender, EventArgs e)
    {
      Logger.Log("Entering FormConflictResolutionCallHandlers", true, true, false, false, false, false, false);

      // Builds the table schema that every other method reads and writes, before any data is
      // loaded.
      InitalizeDataTable();
    }

    /// <summary>
    /// Emptying the table makes the VisibleChanged check see zero rows, so the handlers are loaded
    /// again when the user comes back to this page.
    /// </summary>
    public override void ButtonPrevious_Click(object sender, EventArgs e)
    {
      //get out of the way
      _dataTable.Clear();

      base.ButtonPrevious_Click(sender, e);
    }

    private void ButtonSave_Click(object sender, EventArgs e)
    {
      // The data row is taken once and written in one edit: a changed name re-sorts the
      // grid, and CurrentRow then names another row.
      var row = ((DataRowView)dataGridView.CurrentRow.DataBoundItem).Row;

      // The trimmed name is written back to the box, so the grid and the backup store the trimmed
      // text.
      textNewDisplayName.Text = textNewDisplayName.Text.Trim();
      if (string.IsNullOrEmpty(textNewDisplayName.Text))
      {
        MessageBox.Show("Name cannot be blank");
        return;
      }

      if (!checkIsTemplate.Checked)
      {
        // After a leading '+' is removed, only digits may remain. "+1234" passes, "12a4" is
        // rejected, and an empty extension passes because there is no character to test.
        textNewExtension.Text = textNewExtension.Text.Trim();

        if ((textNewExtension.Text.TrimStart('+').Any(oChar => !char.IsDigit(oChar))))
        {
          MessageBox.Show("Only numbers allowed for extensions");
          return;
        }
      }

      string strError;
      string strShortError;
      string strOverwriteObjectId;
      string strOverwriteName;
      string strOverwriteExtension;
      string strOverwritePartition;
      string strNewPartitionObjectId = ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboNewPartition);

      // check for conflicts with other call handlers in access database
      if (ConflictsInAccessDatabase(textNewExtension.Text, strNewPartitionObjectId, textNewDisplayName.Text,
        checkIsTemplate.Checked, _currentlySelectedObjectId, out strError, out strShortError))
      {
        MessageBox.Show("The name or extension conflict with another object set to be restored:" + strError);
        return;
      }

      // it passed the first test, check connection database for conflicts
      if (ConflictsInConnectionDatabase(textNewDisplayName.Text, textNewExtension.Text,
        strNewPartitionObjectId, checkIsTemplate.Checked,
        out strError, out strOverwriteObjectId, out strOverwriteName, out strOverwriteExtension,
        out strOverwritePartition) != MatchType.NoMatch)
      {
        MessageBox.Show("The name or extension conflict with another object in the system:" + strError);
        return;
      }


      // Clearing the remote values removes any overwrite target the row had, so GetMappings
      // reports it as a new handler.
      row.BeginEdit();
      row[TableColumnNames.RemoteObjectId.ToString()] = "";
      row[TableColumnNames.RemoteDisplayName.ToString()] =
        "";
      row[TableColumnNames.RemoteDtmfAccessId.ToString()] =
        "";

      row[TableColumnNames.DisplayName.ToString()] = textNewDisplayName.Text;
      row[TableColumnNames.DtmfAccessId.ToString()] = textNewExtension.Text;
      row[TableColumnNames.RemotePartitionObjectId.ToString()] =
        strNewPartitionObjectId;

      row[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
      row[TableColumnNames.HandlerState.ToString()] = RowState.CreateNew;
      row.EndEdit();

      buttonSave.Enabled = false;

      // Reloads the edit box from the updated row. SelectionChanged ends with Save disabled even
      // though filling the text boxes fires their change events.
      DataGridView_SelectionChanged(this, new EventArgs());

      // The edit is written to the backup at once, marked to be created as new, in addition to the
      // full write in OKToProceed.
      UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(), "",
        row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(),
        row[TableColumnNames.DtmfAccessId.ToString()].ToString(),
        row[TableColumnNames.DisplayName.ToString()].ToString(), true);
    }

    /// <summary>
    /// Copies the selected row into the edit box and sets the radio buttons from its state. It also
    /// runs during an unbound reload, when it returns early.
    /// </summary>
    private void DataGridView_SelectionChanged(object sender, EventArgs e)
    {
      if (dataGridView.SelectedRows.Count < 1) return;

      if (dataGridView.DataSource == null) return;

      buttonSave.Enabled = false;

      DataGridViewRow selectedRow = dataGridView.SelectedRows[0];

      _currentlySelectedObjectId = selectedRow.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString();
      checkIsTemplate.Checked = selectedRow.Cells[TableColumnNames.IsTemplate.ToString()].Value.ToString().ToBool();

      string strHandlerState = selectedRow.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString();

      RowState handlerState;

      // The state is parsed from the cell text, ignoring case.
      if (!Enum.TryParse(strHandlerState, true, out handlerState))
      {
        Logger.Log(
          "(error) parsing handler state in " +
          "dataGridView_SelectionChanged on FormConflictResolutionCallHandler.cs:" +
          strHandlerState, true, true, false, false, true, false, false);
        return;
      }

      switch (handlerState)
      {
        case RowState.Conflict:
        case RowState.CreateNew:
          if (handlerState.Equals(RowState.Conflict))
          {
            radioStateInConflict.Checked = true;
          }
          else
          {
            radioStateCreateNew.Checked = true;
          }

          textNewDisplayName.Text = selectedRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
          textNewExtension.Text = selectedRow.Cells[TableColumnNames.DtmfAccessId.ToString()].Value.ToString();

          // A row with no destination partition shows the default template partition in the combo.
          string strPartitionObjectId =
            selectedRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value.ToString();

          if (string.IsNullOrEmpty(strPartitionObjectId))
          {
            strPartitionObjectId = _defaultPartitionObjectId;
          }

          ConnectionAdoNetDatabaseFunctions.SetSelectedComboBoxItemById(comboNewPartition,
            strPartitionObjectId);

          textOverwriteDisplayName.Text = "";
          textOverwriteExtension.Text = "";
          textOverwritePartition.Text = "";
          break;

        case RowState.OverwriteExisting:
          radioStateOverwriteExisting.Checked = true;

          textOverwriteDisplayName.Text = selectedRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value
            .ToString();
          textOverwriteExtension.Text = selectedRow.Cells[TableColumnNames.RemoteDtmfAccessId.ToString()].Value
            .ToString();
          // Shows the overwrite target's partition by name, looked up among the combo's items.
          textOverwritePartition.Text =
            ConnectionAdoNetDatabaseFunctions.GetComboBoxDisplayNameByItemId(comboNewPartition,
              selectedRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value.ToString());

          textNewDisplayName.Text = "";
          textNewExtension.Text = "";
          break;

        default:
          Logger.Log(
            "(error) invalid handler state encountered in dataGridView_SelectionChanged " +
            "on FormConflictResolutionCallHandler.cs:" + strHandlerState, true, true, false, false, true, false, false);
          return;
      }

      // The extension stays editable only for a non-template row being created new; templates have
      // no extension.
      textNewExtension.Enabled = radioStateCreateNew.Checked & !checkIsTemplate.Checked;

      // Filling the text boxes and the combo above fired their change events, which enabled Save,
      // so it is disabled again now that the controls only mirror the stored row.
      buttonSave.Enabled = false;
    }

    private void FormConflictResolutionCallHandlers_VisibleChanged(object sender, EventArgs e)
    {
      //only populate once - when the form is shown
      //and never start processing until something chosen

      if (!Visible)
        return;

      // Handlers are loaded only on the first showing, while the table is empty and at least one
      // handler is selected. Coming back after ButtonPrevious_Click cleared the table loads them
      // again.
      if (this._dataTable.Rows.Count > 0) return;

      if (!FormChooseHandlers.Default.IsAtLeastOneItemSelectedForRestore()) return;

      ReloadData();
    }

    private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
      try
      {
        // Column 0 is IsTemplate, so each row's colour is set once per repaint of that cell: red
        // for conflict, yellow for overwrite, green for create new.
        if (e.ColumnIndex == 0)
        {
          DataGridViewRow row = dataGridView.Rows[e.RowIndex];
          if (row.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(
            RowState.Conflict.ToString()))
          {
            row.DefaultCellStyle.BackColor = Color.Tomato;
          }
          else if (row.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(
            RowState.OverwriteExisting.ToString()))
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
        // Formatting errors only go to the console, so a bad cell never stops the grid from
        // painting.
        Console.WriteLine(ex);
      }
    }

    /// <summary>
    /// Clears the rows and reruns the full load, including the partition list and the default
    /// partition.
    /// </summary>
    private void ButtonRefresh_Click(object sender, EventArgs e)
    {
      _dataTable.Clear();
      ReloadData();
    }

    /// <summary>
    /// All three radio buttons share one update. The conflict button is disabled in the designer,
    /// so only code can check it.
    /// </summary>
    private void RadioStateInConflict_CheckedChanged(object sender, EventArgs e)
    {
      UpdateObjectInputControls();
    }

    private void RadioStateCreateNew_CheckedChanged(object sender, EventArgs e)
    {
      UpdateObjectInputControls();
    }

    private void RadioStateOverwriteExisting_CheckedChanged(object sender, EventArgs e)
    {
      UpdateObjectInputControls();
    }

    /// <summary>
    /// Enables the new-handler fields only for Create New and the target picker only for Overwrite.
    /// Choosing Create New refills the fields from the current row so the user edits from its
    /// stored values; the row's state does not change until Save.
    /// </summary>
    private void UpdateObjectInputControls()
    {
      textNewDisplayName.Enabled = radioStateCreateNew.Checked;
      textNewExtension.Enabled = radioStateCreateNew.Checked & !checkIsTemplate.Checked;
      comboNewPartition.Enabled = radioStateCreateNew.Checked;
      buttonSelectItemToOverwrite.Enabled = radioStateOverwriteExisting.Checked;

      if (radioStateCreateNew.Checked)
      {
        if (dataGridView.CurrentRow == null) return;

        textNewDisplayName.Text =
          dataGridView.CurrentRow.Cells[TableColumnNames.DisplayName.ToString()].Value
            .ToString();
        textNewExtension.Text =
          dataGridView.CurrentRow.Cells[TableColumnNames.DtmfAccessId.ToString()].Value
            .ToString();
        checkIsTemplate.Checked =
          dataGridView.CurrentRow.Cells[TableColumnNames.IsTemplate.ToString()].Value.ToString().ToBool();
      }
    }
    
    /// <summary>
    /// Lets the user pick an existing destination call handler and turns the current row into an
    /// overwrite of it. The row is updated in the grid only; it reaches the backup when OKToProceed
    /// writes every row.
    /// </summary>
    private void ButtonSelectItemToOverwrite_Click(object sender, EventArgs e)
    {

      using (FrmSelectObjectFromConnection frmDialog = 
        new FrmSelectObjectFromConnection(SearchObjectType.CallHandler, 0, false, ""))
      {

        if (frmDialog.ShowDialog() == DialogResult.Cancel) return;

        // Builds the same status text as an automatic full match, e.g. "[OVERWRITE] Sales x1234",
        // or just the name when the target has no extension.
        string strOverwriteDescription = String.Format("[OVERWRITE] {0}", frmDialog.TargetDisplayName);

        if (!string.IsNullOrEmpty(frmDialog.TargetDtmfAccessId))
        {
          strOverwriteDescription += " x" + frmDialog.TargetDtmfAccessId;
        }

        dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value =
          frmDialog.TargetObjectId;
        dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value =
          frmDialog.TargetDisplayName;
        dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDtmfAccessId.ToString()].Value =
          frmDialog.TargetDtmfAccessId;
        dataGridView.CurrentRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value =
          frmDialog.TargetPartitionObjectId;
        dataGridView.CurrentRow.Cells[TableColumnNames.Status.ToString()].Value =
          strOverwriteDescription;
        dataGridView.CurrentRow.Cells[TableColumnNames.HandlerState.ToString()].Value =
          RowState.OverwriteExisting;
      }

      //refreshes the display
      DataGridView_SelectionChanged(this, new EventArgs());
    }

    /// <summary>
    /// Shared by the display name and extension boxes: any edit marks the row as having unsaved
    /// changes.
    /// </summary>
    private void TextNewExtension_TextChanged(object sender, EventArgs e)
    {
      buttonSave.Enabled = true;
    }

    private void ComboNewPartition_SelectedIndexChanged(object sender, EventArgs e)
    {
      buttonSave.Enabled = true;
    }

    /// <summary>
    /// Asks about unsaved edits only when the user moves rows from inside the grid while Save is
    /// enabled. Answering Yes cancels the move so the edits can be saved.
    /// </summary>
    private void DataGridView_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
    {
      //don't allow navigation away from the row if data is unsaved and can be saved
      if (!dataGridView.ContainsFocus | !buttonSave.Enabled)
        return;

      if (MessageBox.Show(
        "There are unsaved edits pending.  Press 'yes' to abandon the row move so you can save " +
        "these or press 'no' to discard the edits and move rows", "Save Pending Edits?", MessageBoxButtons.YesNo,
        MessageBoxIcon.Question) == DialogResult.Yes)
      {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// If no handler was selected for restore, the page moves straight to the next step.
    /// </summary>
    private void FormConflictResolutionCallHandlers_Shown(object sender, EventArgs e)
    {
      buttonSave.Enabled = false;

      //they made no selection of objects to restore, move through this screen immed
      if (!FormChooseHandlers.Default.IsAtLeastOneItemSelectedForRestore())
      {
        ButtonNext_Click(this, new EventArgs());
      }
    }

    //Form overrides dispose to clean up the component list.
    protected override void Dispose(bool disposing)
    {
      // Releases the designer's component container, if one was created, before the base form's
      // own cleanup.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    //NOTE: The following procedure is required by the Windows Form Designer
    //It can be modified using the Windows Form Designer.  
    //Do not modify it using the code editor.
    private void InitializeComponent()
    {
      this.dataGridView = new CustomDataGridView();
      this.grpUpdateBox = new System.Windows.Forms.GroupBox();
      this.checkIsTemplate = new System.Windows.Forms.CheckBox();
      this.textOverwritePartition = new System.Windows.Forms.TextBox();
      this.buttonSelectItemToOverwrite = new System.Windows.Forms.Button();
      this.labelOverwritePartition = new System.Windows.Forms.Label();
      this.textOverwriteDisplayName = new System.Windows.Forms.TextBox();
      this.textOverwriteExtension = new System.Windows.Forms.TextBox();
      this.labelOverwriteDisplayName = new System.Windows.Forms.Label();
      this.labelOverwriteExtension = new System.Windows.Forms.Label();
      this.buttonSave = new System.Windows.Forms.Button();
      this.buttonRefresh = new System.Windows.Forms.Button();
      this.comboNewPartition = new System.Windows.Forms.ComboBox();
      this.labelNewPartition = new System.Windows.Forms.Label();
      this.textNewDisplayName = new System.Windows.Forms.TextBox();
      this.textNewExtension = new System.Windows.Forms.TextBox();
      this.labelNewDisplayName = new System.Windows.Forms.Label();
      this.labelNewExtension = new System.Windows.Forms.Label();
      this.radioStateOverwriteExisting = new System.Windows.Forms.RadioButton();
      this.radioStateCreateNew = new System.Windows.Forms.RadioButton();
      this.radioStateInConflict = new System.Windows.Forms.RadioButton();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
      this.grpUpdateBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // dataGridView
      // 
      this.dataGridView.AllowUserToAddRows = false;
      this.dataGridView.AllowUserToDeleteRows = false;
      this.dataGridView.AllowUserToResizeRows = false;
      this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
      this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
      this.dataGridView.Location = new System.Drawing.Point(12, 119);
      this.dataGridView.MultiSelect = false;
      this.dataGridView.Name = "dataGridView";
      this.dataGridView.ReadOnly = true;
      this.dataGridView.RowHeadersVisible = false;
      this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dataGridView.ShowEditingIcon = false;
      this.dataGridView.Size = new System.Drawing.Size(806, 203);
      this.dataGridView.TabIndex = 84;
      this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
      this.dataGridView.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.DataGridView_RowValidating);
      this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
      // 
      // grpUpdateBox
      // 
      this.grpUpdateBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.grpUpdateBox.Controls.Add(this.checkIsTemplate);
      this.grpUpdateBox.Controls.Add(this.textOverwritePartition);
      this.grpUpdateBox.Controls.Add(this.buttonSelectItemToOverwrite);
      this.grpUpdateBox.Controls.Add(this.labelOverwritePartition);
      this.grpUpdateBox.Controls.Add(this.textOverwriteDisplayName);
      this.grpUpdateBox.Controls.Add(this.textOverwriteExtension);
      this.grpUpdateBox.Controls.Add(this.labelOverwriteDisplayName);
      this.grpUpdateBox.Controls.Add(this.labelOverwriteExtension);
      this.grpUpdateBox.Controls.Add(this.buttonSave);
      this.grpUpdateBox.Controls.Add(this.buttonRefresh);
      this.grpUpdateBox.Controls.Add(this.comboNewPartition);
      this.grpUpdateBox.Controls.Add(this.labelNewPartition);
      this.grpUpdateBox.Controls.Add(this.textNewDisplayName);
      this.grpUpdateBox.Controls.Add(this.textNewExtension);
      this.grpUpdateBox.Controls.Add(this.labelNewDisplayName);
      this.grpUpdateBox.Controls.Add(this.labelNewExtension);
      this.grpUpdateBox.Controls.Add(this.radioStateOverwriteExisting);
      this.grpUpdateBox.Controls.Add(this.radioStateCreateNew);
      this.grpUpdateBox.Controls.Add(this.radioStateInConflict);
      this.grpUpdateBox.Location = new System.Drawing.Point(12, 328);
      this.grpUpdateBox.Name = "grpUpdateBox";
      this.grpUpdateBox.Size = new System.Drawing.Size(806, 198);
      this.grpUpdateBox.TabIndex = 85;
      this.grpUpdateBox.TabStop = false;
      this.grpUpdateBox.Text = "Update";
      // 
      // checkIsTemplate
      // 
      this.checkIsTemplate.AutoSize = true;
      this.checkIsTemplate.Location = new System.Drawing.Point(175, 44);
      this.checkIsTemplate.Name = "checkIsTemplate";
      this.checkIsTemplate.Size = new System.Drawing.Size(70, 17);
      this.checkIsTemplate.TabIndex = 96;
      this.checkIsTemplate.Text = "Template";
      this.checkIsTemplate.UseVisualStyleBackColor = true;
      this.checkIsTemplate.Visible = false;
      // 
      // textOverwritePartition
      // 
      this.textOverwritePartition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textOverwritePartition.Location = new System.Drawing.Point(323, 144);
      this.textOverwritePartition.Name = "textOverwritePartition";
      this.textOverwritePartition.ReadOnly = true;
      this.textOverwritePartition.Size = new System.Drawing.Size(387, 20);
      this.textOverwritePartition.TabIndex = 95;
      this.textOverwritePartition.TabStop = false;
      // 
      // buttonSelectItemToOverwrite
      // 
      this.buttonSelectItemToOverwrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonSelectItemToOverwrite.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.binoculars_32;
      this.buttonSelectItemToOverwrite.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.buttonSelectItemToOverwrite.Location = new System.Drawing.Point(716, 147);
      this.buttonSelectItemToOverwrite.Name = "buttonSelectItemToOverwrite";
      this.buttonSelectItemToOverwrite.Size = new System.Drawing.Size(84, 35);
      this.buttonSelectItemToOverwrite.TabIndex = 94;
      this.buttonSelectItemToOverwrite.Text = "Select      ";
      this.buttonSelectItemToOverwrite.UseVisualStyleBackColor = true;
      this.buttonSelectItemToOverwrite.Click += new System.EventHandler(this.ButtonSelectItemToOverwrite_Click);
      // 
      // labelOverwritePartition
      // 
      this.labelOverwritePartition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelOverwritePartition.AutoSize = true;
      this.labelOverwritePartition.Location = new System.Drawing.Point(259, 147);
      this.labelOverwritePartition.Name = "labelOverwritePartition";
      this.labelOverwritePartition.Size = new System.Drawing.Size(58, 13);
      this.labelOverwritePartition.TabIndex = 92;
      this.labelOverwritePartition.Text = "in partition:";
      // 
      // textOverwriteDisplayName
      // 
      this.textOverwriteDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textOverwriteDisplayName.Location = new System.Drawing.Point(131, 171);
      this.textOverwriteDisplayName.Name = "textOverwriteDisplayName";
      this.textOverwriteDisplayName.ReadOnly = true;
      this.textOverwriteDisplayName.Size = new System.Drawing.Size(579, 20);
      this.textOverwriteDisplayName.TabIndex = 91;
      this.textOverwriteDisplayName.TabStop = false;
      // 
      // textOverwriteExtension
      // 
      this.textOverwriteExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.textOverwriteExtension.Location = new System.Drawing.Point(131, 144);
      this.textOverwriteExtension.Name = "textOverwriteExtension";
      this.textOverwriteExtension.ReadOnly = true;
      this.textOverwriteExtension.Size = new System.Drawing.Size(122, 20);
      this.textOverwriteExtension.TabIndex = 90;
      this.textOverwriteExtension.TabStop = false;
      // 
      // labelOverwriteDisplayName
      // 
      this.labelOverwriteDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelOverwriteDisplayName.AutoSize = true;
      this.labelOverwriteDisplayName.Location = new System.Drawing.Point(50, 174);
      this.labelOverwriteDisplayName.Name = "labelOverwriteDisplayName";
      this.labelOverwriteDisplayName.Size = new System.Drawing.Size(75, 13);
      this.labelOverwriteDisplayName.TabIndex = 89;
      this.labelOverwriteDisplayName.Text = "Display Name:";
      // 
      // labelOverwriteExtension
      // 
      this.labelOverwriteExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelOverwriteExtension.AutoSize = true;
      this.labelOverwriteExtension.Location = new System.Drawing.Point(69, 147);
      this.labelOverwriteExtension.Name = "labelOverwriteExtension";
      this.labelOverwriteExtension.Size = new System.Drawing.Size(56, 13);
      this.labelOverwriteExtension.TabIndex = 88;
      this.labelOverwriteExtension.Text = "Extension:";
      // 
      // buttonSave
      // 
      this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonSave.Enabled = false;
      this.buttonSave.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.diskette_32;
      this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.buttonSave.Location = new System.Drawing.Point(716, 12);
      this.buttonSave.Name = "buttonSave";
      this.buttonSave.Size = new System.Drawing.Size(84, 35);
      this.buttonSave.TabIndex = 87;
      this.buttonSave.Text = "&Save    ";
      this.buttonSave.UseVisualStyleBackColor = true;
      this.buttonSave.Click += new System.EventHandler(this.ButtonSave_Click);
      // 
      // buttonRefresh
      // 
      this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonRefresh.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.refresh_24;
      this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.buttonRefresh.Location = new System.Drawing.Point(626, 12);
      this.buttonRefresh.Name = "buttonRefresh";
      this.buttonRefresh.Size = new System.Drawing.Size(84, 35);
      this.buttonRefresh.TabIndex = 86;
      this.buttonRefresh.Text = "&Refresh   ";
      this.buttonRefresh.UseVisualStyleBackColor = true;
      this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
      // 
      // comboNewPartition
      // 
      this.comboNewPartition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.comboNewPartition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboNewPartition.FormattingEnabled = true;
      this.comboNewPartition.Location = new System.Drawing.Point(323, 68);
      this.comboNewPartition.Name = "comboNewPartition";
      this.comboNewPartition.Size = new System.Drawing.Size(387, 21);
      this.comboNewPartition.TabIndex = 8;
      this.comboNewPartition.SelectedIndexChanged += new System.EventHandler(this.ComboNewPartition_SelectedIndexChanged);
      // 
      // labelNewPartition
      // 
      this.labelNewPartition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelNewPartition.AutoSize = true;
      this.labelNewPartition.Location = new System.Drawing.Point(259, 71);
      this.labelNewPartition.Name = "labelNewPartition";
      this.labelNewPartition.Size = new System.Drawing.Size(58, 13);
      this.labelNewPartition.TabIndex = 7;
      this.labelNewPartition.Text = "in partition:";
      // 
      // textNewDisplayName
      // 
      this.textNewDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textNewDisplayName.Location = new System.Drawing.Point(131, 95);
      this.textNewDisplayName.MaxLength = 64;
      this.textNewDisplayName.Name = "textNewDisplayName";
      this.textNewDisplayName.Size = new System.Drawing.Size(579, 20);
      this.textNewDisplayName.TabIndex = 6;
      this.textNewDisplayName.TextChanged += new System.EventHandler(this.TextNewExtension_TextChanged);
      // 
      // textNewExtension
      // 
      this.textNewExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.textNewExtension.Location = new System.Drawing.Point(131, 68);
      this.textNewExtension.MaxLength = 20;
      this.textNewExtension.Name = "textNewExtension";
      this.textNewExtension.Size = new System.Drawing.Size(122, 20);
      this.textNewExtension.TabIndex = 5;
      this.textNewExtension.TextChanged += new System.EventHandler(this.TextNewExtension_TextChanged);
      // 
      // labelNewDisplayName
      // 
      this.labelNewDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelNewDisplayName.AutoSize = true;
      this.labelNewDisplayName.Location = new System.Drawing.Point(50, 98);
      this.labelNewDisplayName.Name = "labelNewDisplayName";
      this.labelNewDisplayName.Size = new System.Drawing.Size(75, 13);
      this.labelNewDisplayName.TabIndex = 4;
      this.labelNewDisplayName.Text = "Display Name:";
      // 
      // labelNewExtension
      // 
      this.labelNewExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelNewExtension.AutoSize = true;
      this.labelNewExtension.Location = new System.Drawing.Point(69, 71);
      this.labelNewExtension.Name = "labelNewExtension";
      this.labelNewExtension.Size = new System.Drawing.Size(56, 13);
      this.labelNewExtension.TabIndex = 3;
      this.labelNewExtension.Text = "Extension:";
      // 
      // radioStateOverwriteExisting
      // 
      this.radioStateOverwriteExisting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.radioStateOverwriteExisting.AutoSize = true;
      this.radioStateOverwriteExisting.Location = new System.Drawing.Point(6, 121);
      this.radioStateOverwriteExisting.Name = "radioStateOverwriteExisting";
      this.radioStateOverwriteExisting.Size = new System.Drawing.Size(298, 17);
      this.radioStateOverwriteExisting.TabIndex = 2;
      this.radioStateOverwriteExisting.TabStop = true;
      this.radioStateOverwriteExisting.Text = "Overwrite an existing call handler on the voice mail system";
      this.radioStateOverwriteExisting.UseVisualStyleBackColor = true;
      this.radioStateOverwriteExisting.CheckedChanged += new System.EventHandler(this.RadioStateOverwriteExisting_CheckedChanged);
      // 
      // radioStateCreateNew
      // 
      this.radioStateCreateNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.radioStateCreateNew.AutoSize = true;
      this.radioStateCreateNew.Location = new System.Drawing.Point(6, 44);
      this.radioStateCreateNew.Name = "radioStateCreateNew";
      this.radioStateCreateNew.Size = new System.Drawing.Size(159, 17);
      this.radioStateCreateNew.TabIndex = 1;
      this.radioStateCreateNew.TabStop = true;
      this.radioStateCreateNew.Text = "Create as a new call handler";
      this.radioStateCreateNew.UseVisualStyleBackColor = true;
      this.radioStateCreateNew.CheckedChanged += new System.EventHandler(this.RadioStateCreateNew_CheckedChanged);
      // 
      // radioStateInConflict
      // 
      this.radioStateInConflict.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.radioStateInConflict.AutoSize = true;
      this.radioStateInConflict.Enabled = false;
      this.radioStateInConflict.Location = new System.Drawing.Point(6, 21);
      this.radioStateInConflict.Name = "radioStateInConflict";
      this.radioStateInConflict.Size = new System.Drawing.Size(195, 17);
      this.radioStateInConflict.TabIndex = 0;
      this.radioStateInConflict.TabStop = true;
      this.radioStateInConflict.Text = "In conflict (must resolve to continue)";
      this.radioStateInConflict.UseVisualStyleBackColor = true;
      this.radioStateInConflict.CheckedChanged += new System.EventHandler(this.RadioStateInConflict_CheckedChanged);
      // 
      // FormConflictResolutionCallHandlers
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.ClientSize = new System.Drawing.Size(830, 584);
      this.Controls.Add(this.grpUpdateBox);
      this.Controls.Add(this.dataGridView);
      this.MinimumSize = new System.Drawing.Size(561, 494);
      this.Name = "FormConflictResolutionCallHandlers";
      this.Text = "ERROR";
      this.Load += new System.EventHandler(this.FormConflictResolutionCallHandlers_Load);
      this.Shown += new System.EventHandler(this.FormConflictResolutionCallHandlers_Shown);
      this.VisibleChanged += new System.EventHandler(this.FormConflictResolutionCallHandlers_VisibleChanged);
      this.Controls.SetChildIndex(this.dataGridView, 0);
      this.Controls.SetChildIndex(this.grpUpdateBox, 0);
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
      this.grpUpdateBox.ResumeLayout(false);
      this.grpUpdateBox.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    #endregion
  }
}
