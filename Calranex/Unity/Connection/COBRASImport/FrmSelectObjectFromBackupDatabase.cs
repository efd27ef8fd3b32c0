/*
 * Runs a search dialog over the directory backup database for distribution lists or users, chosen
 * by the SearchObjectType passed to the constructor. The constructor fills the search-by list for
 * that type, Load picks the first search-by and search-as entries, and each activation clears the
 * Target properties and sets CancelHit so that closing without a choice reads as a cancel.
 * ButtonFind_Click builds a SQL SELECT from the object type and the two combo choices, fetches it
 * into a DataTable and binds it to the grid. OK or a double-click copies the current row into the
 * Target properties, clears CancelHit and hides the form, so the caller can still read them
 * afterwards.
 */
using System;
using Calranex.Utility;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FrmSelectObjectFromBackupDatabase : Form
    {
        /// <summary>
        /// Creates the dialog for one object type, which decides the search-by choices, the caption
        /// and the table queried.
        /// </summary>
        public FrmSelectObjectFromBackupDatabase(SearchObjectType pSearchObjectType)
        {
            InitializeComponent();
            _searchObjectType = pSearchObjectType;
            // Runs after InitializeComponent so the type-specific list replaces the search-by
            // items the designer added.
            SetupSearchItemsForObjectType();
            this.Text = "Select " + GetDescriptionOfObjectType(_searchObjectType);
            CancelHit = false;
        }
        /// <summary>
        /// Filled by ReturnSelectedObject from the chosen row and set to empty strings by
        /// activation and by cancel.
        /// </summary>
        public string TargetObjectId { get; private set; }
        public string TargetDisplayName { get; private set; }
        public string TargetAlias { get; private set; }
        public string TargetDtmfAccessId { get; private set; }
        public string TargetCallHandlerObjectId { get; private set; }
        /// <summary>
        /// True unless the last activation ended with an object returned through
        /// ReturnSelectedObject.
        /// </summary>
        public bool CancelHit { get; private set; }
        /// <summary>
        /// Set once in the constructor and read by every helper in place of their own parameter.
        /// </summary>
        private SearchObjectType _searchObjectType;

        /// <summary>
        /// Setup search-by items for different object types
        /// </summary>
        private void SetupSearchItemsForObjectType()
        {
            // Clearing first keeps the designer's items from staying ahead of or beside the ones
            // added here.
            comboSearchBy.Items.Clear();
            switch (_searchObjectType)
            {
                // The texts added in both cases must match the upper-cased labels tested in
                // ButtonFind_Click, or a search logs an error and returns.
                case SearchObjectType.DistributionList:
                    {
                        comboSearchBy.Items.Add("Alias");
                        comboSearchBy.Items.Add("Display Name");
                        comboSearchBy.Items.Add("Extension");
                        break;
                    }
                case SearchObjectType.Subscriber :
                    {
                        comboSearchBy.Items.Add("Alias");
                        comboSearchBy.Items.Add("Display Name");
                        comboSearchBy.Items.Add("First Name");
                        comboSearchBy.Items.Add("Last Name");
                        comboSearchBy.Items.Add("Extension");
                        break;
                    }
                // For any other type the list stays empty after the clear.
                default:
                        Calranex.Utility.Logger.Log("(error) invalid search object type encountered in SetupSearchItemsForObjectType on FrmSelectObjectFromBackupDatabase.cs:" + _searchObjectType.ToString(), true, true, false);
                    break;
            }
        }
        /// <summary>
        /// Get object type string for display only
        /// </summary>
        /// <returns>object type string</returns>
        private string GetDescriptionOfObjectType(SearchObjectType pObjectType)
        {
            // Switches on the field, not on pObjectType, so the result matches the type the form
            // was built for.
            switch (_searchObjectType)
            {
                case SearchObjectType.DistributionList:
                    {
                        return "Distribution List";
                    }
                case SearchObjectType.Subscriber:
                    {
                        return "User";
                    }
                default:
                    Calranex.Utility.Logger.Log("(error) invalid search object type encountered in GetDescriptionOfObjectType on FrmSelectObjectFromBackupDatabase.cs:" + _searchObjectType.ToString(), true, true, false);
                    return ""; // won't get here
            }
        }
        /// <summary>
        /// Get the query string for search
        /// </summary>
        /// <param name="pObjectType">search object type</param>
        /// <returns>query string</returns>
        private string GetQueryStringByObjectType(SearchObjectType pObjectType)
        {
            // Each query ends in WHERE, so ButtonFind_Click must always append a condition; the
            // columns named here are the ones the grid and ReturnSelectedObject later look up by
            // name.
            switch (_searchObjectType)
            {
                case SearchObjectType.DistributionList:
                    {
                        return "SELECT Alias, DTMFAccessID, DisplayName, ObjectID FROM publicdistributionlists WHERE ";
                    }
                case SearchObjectType.Subscriber:
                    {
                        return "SELECT Alias, DTMFAccessID, DisplayName, FirstName, LastName, ObjectID, CallHandlerObjectId FROM subscribers WHERE ";
                    }
                default:
                    Calranex.Utility.Logger.Log("(error) invalid search object type encountered in GetQueryStringByObjectType on FrmSelectObjectFromBackupDatabase.cs:" + _searchObjectType.ToString(), true, true, false);
                    return ""; // won't get here
            }
        }
        #region events
        /// <summary>
        /// Handles finding objects in the connection DIRECTORY backup database
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">eventargs</param>
        public void ButtonFind_Click(System.Object sender, EventArgs e)
        {

            // For example a Subscriber search by Last Name, Starts with and text Smi builds the
            // subscribers SELECT followed by LastName LIKE 'smi%', with the text passed through
            // QuerySafe and lowered.
            String queryStr = GetQueryStringByObjectType(_searchObjectType);
            // A blank or whitespace-only search string skips both combos and matches every row
            // whose ObjectID is set.
            if (textSearchString.Text.Trim().Length == 0)
            {
                queryStr += " ObjectID IS NOT NULL";
            }// empty means all
            else
            {
                // Upper-casing the combo text makes the match independent of the case of the item
                // labels.
                switch (comboSearchBy.Text.ToUpper())
                {
                    case "ALIAS":
                        {
                            queryStr = queryStr + " Alias LIKE ";
                            break;
                        }
                    case "DISPLAY NAME":
                        {
                            queryStr = queryStr + " DisplayName LIKE ";
                            break;
                        }
                    case "FIRST NAME":
                        {
                            queryStr = queryStr + " FirstName LIKE ";
                            break;
                        }
                    case "LAST NAME":
                        {
                            queryStr = queryStr + " LastName LIKE ";
                            break;
                        }
                    case "EXTENSION":
                        {
                            queryStr = queryStr + " DTMFAccessID LIKE ";
                            break;
                        }
                    default:
                        // Breaks into an attached debugger before logging, then leaves with the
                        // grid unchanged.
                        if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
                        Calranex.Utility.Logger.Log("Illegal search by criteria in buttonFind_Click", true, true, false);
                        return; // should never get here, for safety
                }
                switch (comboSearchAs.Text.ToUpper())
                {
                    case "STARTS WITH":
                        {
                            // Adds a trailing wildcard only, so the value must begin with the
                            // search text.
                            queryStr = queryStr + "'" + textSearchString.Text.QuerySafe().ToLower() + "%'";
                            break;
                        }
                    case "CONTAINS":
                        {
                            // Wraps the trimmed text in wildcards on both sides, so it may appear
                            // anywhere in the value.
                            queryStr = queryStr + "'%" + textSearchString.Text.Trim().QuerySafe().ToLower() + "%'";
                            break;
                        }
                    case "IS EXACTLY":
                        {
                            // Adds no wildcards, so LIKE needs the whole value to match.
                            queryStr = queryStr + "'" + textSearchString.Text.ToLower().QuerySafe() + "'";
                            break;
                        }
                    default:
                        if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
                        Calranex.Utility.Logger.Log("Illegal search as criteria in buttonFind_Click", true, true, false);
                        return; // should never get here, for safety
                }
            }
            // issue query and return results 
            Cursor = Cursors.WaitCursor;
            // All three buttons are disabled while the blocking fetch runs and must be re-enabled
            // on both the failure and the success path below.
            buttonCancel.Enabled = false;
            buttonFind.Enabled = false;
            buttonOK.Enabled = false;
            DataTable tmp;
            // Runs the finished query and puts the rows into tmp; the result carries the success
            // flag and error details.
            DbFetchResult r = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(queryStr, out tmp );
            if (!r.Successful)
            {
                // On failure the cursor and buttons are restored, the query and error are logged,
                // and the grid keeps its previous data source.
                Cursor = Cursors.Default;
                buttonCancel.Enabled = true;
                buttonFind.Enabled = true;
                buttonOK.Enabled = true;
                if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
                Calranex.Utility.Logger.Log("(error) fetching data in ButtonFind_Click on " + Name + ":" + queryStr + "\nError=" + r.ErrorDetails, true, true, false, false, false);
                return;
            }
            // populate grid with results
            dataGridView1.DataSource = tmp;
            // make associated changes to grid
            if (dataGridView1.Rows.Count > 0)// need to test here to update column header text
            {
                try
                {
                    // Header texts are only changed when rows came back; columns not in the query
                    // are guarded by Contains checks first.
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
                        // The id columns are hidden but stay bound, so ReturnSelectedObject can
                        // still read them from the current row.
                        dataGridView1.Columns["CallHandlerObjectId"].Visible = false;
                    }

                    dataGridView1.Columns["objectid"].Visible = false;
                    dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                    dataGridView1.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView1.Font, FontStyle.Bold);
                    if (dataGridView1.Columns.Contains("Alias"))
                    {
                        // Sorting by Alias ascending orders the results for both object types,
                        // since both queries select Alias.
                        dataGridView1.Sort(dataGridView1.Columns["Alias"], System.ComponentModel.ListSortDirection.Ascending);
                    }
                    dataGridView1.ForceResize();
                }
                catch (Exception err)
                {
                    // A formatting failure is shown to the user but the rows stay bound, and the
                    // buttons are re-enabled after the catch.
                    if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
                    Cursor = Cursors.Default;
                    MessageBox.Show("Error updating grid column formats:" + err.Message);
                }
            }// endif we have results
            Cursor = Cursors.Default;
            buttonCancel.Enabled = true;
            buttonFind.Enabled = true;
            buttonOK.Enabled = true;
        }// end ButtonFind_Click method

        /// <summary>
        /// clears the search string and resets the returned target values, flagging CancelHit to true for a new search
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">Event args not used</param>
        public void FrmSelectObjectFromConnection_Activated(System.Object sender, System.EventArgs e)
        {
            // Runs on every activation, so each showing of the hidden form starts with an empty
            // search box and no selection.
            textSearchString.Text = "";
            textSearchString.Focus();
            // nullify returned target object and marked successful if close is clicked
            TargetAlias = "";
            TargetDisplayName = "";
            TargetObjectId = "";
            TargetDtmfAccessId = "";
            TargetCallHandlerObjectId = "";
            // Stays true until ReturnSelectedObject clears it, so closing the window any other way
            // reports a cancel.
            CancelHit = true;
        }// end FrmSelectObjectFromConnection_Activated method
        /// <summary>
        /// Selects the first search-as and search-by items
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">Event args not used</param>
        public void FrmSelectObjectFromConnection_Load(System.Object sender, System.EventArgs e)
        {
            // Picks Starts with and the first search-by item so the switches in ButtonFind_Click
            // have a known label before the first search.
            comboSearchAs.SelectedIndex = 0;
            comboSearchBy.SelectedIndex = 0;
        }
        /// <summary>
        /// shuts windows of dialog
        /// </summary>
        /// <param name="sender">ignore</param>
        /// <param name="e">ignore</param>
        public void ButtonCancel_Click(System.Object sender, System.EventArgs e)
        {
            // Clears the returned values and hides rather than closes, so the caller can read
            // CancelHit from the same instance.
            TargetAlias = "";
            TargetDisplayName = "";
            TargetObjectId = "";
            TargetDtmfAccessId = "";
            CancelHit = true;
            Hide();
        }
        /// <summary>
        /// Acceses the selected row from the returned search list for the value of objectid and shuts the dialog
        /// </summary>
        /// <param name="sender">ignore</param>
        /// <param name="e">ignore</param>
        public void ButtonOK_Click(System.Object sender, System.EventArgs e)
        {
            // Shares ReturnSelectedObject with the grid double-click so both paths return the same
            // values.
            ReturnSelectedObject();
        }
        /// <summary>
        /// handles double click on data grid
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">Event args</param>
        private void dataGridView1_DoubleClick(object sender, EventArgs e)
        {
            ReturnSelectedObject();
        }
        private void ReturnSelectedObject()
        {
            // CurrentRow is null when the grid has no rows or no current cell, for example before
            // any search.
            if (dataGridView1.CurrentRow == null)
            {
                MessageBox.Show("You must select an object first");
                return;// no noting to return
            }
            // DisplayName and ObjectID are read without a check because both queries select them.
            TargetDisplayName  = dataGridView1.CurrentRow.Cells["DisplayName"].Value.ToString();
            TargetObjectId = dataGridView1.CurrentRow.Cells["ObjectID"].Value.ToString();
            // these may not always be included
            if (dataGridView1.Columns.Contains("Alias")){TargetAlias = dataGridView1.CurrentRow.Cells["Alias"].Value.ToString();}
            if (dataGridView1.Columns.Contains("DTMFAccessID")){ TargetDtmfAccessId = dataGridView1.CurrentRow.Cells["DTMFAccessID"].Value.ToString();}
            if (dataGridView1.Columns.Contains("CallHandlerObjectId"))
            {
                TargetCallHandlerObjectId = dataGridView1.CurrentRow.Cells["CallHandlerObjectId"].Value.ToString();
            }
            // Cleared only here, after the Target values are set, which marks the dialog as ended
            // with a selection.
            CancelHit = false;
            Hide();
        }
        #endregion events

    }
}
