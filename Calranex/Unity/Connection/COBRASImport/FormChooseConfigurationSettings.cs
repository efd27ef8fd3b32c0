/*
 * Builds a wizard page that lists the configuration settings stored in a backup database and lets
 * the user choose which ones to restore. On Load, and only for Briefcase restores of a Connection
 * backup whose database revision is at least 46, the settings are fetched into a DataTable, a
 * boolean "selected" column is put in front, and the table is bound to the grid. The grid and the
 * select-all box edit that column, GetSelectedSettings reads it back, and OKToProceed warns before
 * restoring into a newer major version. When the page is shown with no rows it calls
 * ButtonNext_Click to move past itself; otherwise selecting a row shows that setting's
 * description.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormChooseConfigurationSettings : FrmWizardPageBase
    {
        /// <summary>
        /// Lazily created shared page: Default builds it on first use, and the FormClosed handler
        /// clears it so that the next access builds a fresh form.
        /// </summary>
        private static FormChooseConfigurationSettings _defaultInstance;

        public static FormChooseConfigurationSettings Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormChooseConfigurationSettings();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }
        #region Class Variables

        /// <summary>
        /// Holds the fetched rows plus the "selected" column and is the grid's DataSource.
        /// SetCheckBoxForAllRows edits it directly, and it stays null if Load never fetched
        /// anything.
        /// </summary>
        private DataTable _dataTable;
        /// <summary>
        /// Stays false until Shown, so SelectionChanged events raised while the grid is being bound
        /// in Load do not query the destination server for descriptions.
        /// </summary>
        private bool _pageLoaded = false;

        private IContainer components;
        internal CheckBox checkSelectAll;
        private OpenFileDialog openFileDialog1;
        private SplitContainer splitContainer1;
        internal Label lblRowsInGrid;
        private CustomDataGridView dataGridView;
        private TextBox textSettingDescription;
        internal Label labelSettingDescription;

        #endregion


        #region Public and Private Methods and Function

        public FormChooseConfigurationSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// extract all items contained in the actual box that are checked.  This is called by the page handler for this
        /// page back on FormRestoreLocation.  It creates a ConfigurationSetting list from the checked grid rows
        /// </summary>
        /// <returns></returns>
        public List<ConfigurationSetting> GetSelectedSettings()
        {
            List<ConfigurationSetting> tSelectedItems = new List<ConfigurationSetting>();
            foreach (DataGridViewRow oRow in this.dataGridView.Rows)
            {
                // Equals(true) compares the boxed cell value, so only a cell holding true adds a
                // setting. Name and value are copied as strings from the FullName and ValueString
                // columns.
                if (oRow.Cells["selected"].Value.Equals(true))
                {
                    ConfigurationSetting tSetting = new ConfigurationSetting();
                    tSetting.FullName = oRow.Cells["FullName"].Value.ToString();
                    tSetting.Value = oRow.Cells["ValueString"].Value.ToString();
                    tSelectedItems.Add(tSetting);
                }
            }

            return tSelectedItems;
        }

        /// <summary>
        /// returns true/false depending on whether one or more items are checked in the grid
        /// </summary>
        /// <returns></returns>
        public bool IsAtLeastOneItemSelectedForRestore()
        {
            // Stops at the first row whose "selected" cell holds true.
            return Enumerable.Any(Enumerable.Cast<DataGridViewRow>(this.dataGridView.Rows), oRow => oRow.Cells["selected"].Value.Equals(true));
        }

        public override bool OKToProceed()
        {
            // With nothing checked there is nothing to warn about, so the page passes straight
            // through.
            if (IsAtLeastOneItemSelectedForRestore() == false) return true;

            // Warns only when the backup's major version is lower than the destination's. Equal or
            // newer backups pass without a prompt, and answering No returns false.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.Major < GlobalItems.DestinationConnectionServer.UnityVersionMajor)
            {
                if (
                    MessageBox.Show(
                        "Warning! You have selected to restore one or more system settings from an older Unity Connection backup " +
                        "to a newer Unity Connection install.  Normally this is a bad idea as defaults for many items such " +
                        "as thread counts and memory allocations change across major versions and this can cause problems.  " +
                        "If you are absolutely sure the item(s) you have selected are appropriate for the target " +
                        "Connection server version, press YES to proceed, otherwise press NO and unselect items before proceeding.", "Warning",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        private void ReloadData()
        {
            this.lblRowsInGrid.Text = @"Settings in grid: 0";
            // AddRowsToGrid checks the select-all box before fetching. Clearing it again here
            // raises CheckedChanged, which runs SetCheckBoxForAllRows(false), so rows that the new
            // column defaulted to true normally end up unchecked.
            AddRowsToGrid();
            this.checkSelectAll.Checked = false;
        }

        /// <summary>
        /// update the grid column definitions based on how we are showing the grid
        /// </summary>
        private void UpdateGridDisplay()
        {
            // The code below uses four columns by name (selected, FullName, ValueString, Type), so
            // an unbound or partly built grid is left alone.
            if (this.dataGridView.Columns.Count < 4) return;  // must have both a name and selected column to proceed!

            this.dataGridView.Columns["selected"].HeaderText = " ";
            this.dataGridView.Columns["FullName"].HeaderText = "Setting Name";
            this.dataGridView.Columns["FullName"].DisplayIndex = 1;
            this.dataGridView.Columns["ValueString"].HeaderText = "Value";

            // hide columns as instructed
            this.dataGridView.Columns["Type"].Visible = false;

            if (this.dataGridView.Rows.Count < 1)
            {
                // An empty grid has no header to sit the select-all box on, so the box is hidden.
                this.checkSelectAll.Visible = false;
                this.lblRowsInGrid.Text = @"Settings in grid: 0";
                return;
            }

            // set freeze to true on select all column, nothing else can be selected
            this.dataGridView.Columns["selected"].Frozen = true;
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(this.dataGridView.Font, FontStyle.Bold);
            // Sorting by name after every rebind keeps the order stable when SetCheckBoxForAllRows
            // rebinds the table.
            dataGridView.Sort(this.dataGridView.Columns["FullName"], ListSortDirection.Ascending);

            // Places the select-all box 8 pixels inside the split container's top-left corner,
            // over the header of the frozen "selected" column. InitializeComponent puts the split
            // container above the box in z-order, so BringToFront is needed for the box to show.
            this.checkSelectAll.Top = this.splitContainer1.Top + 8;
            this.checkSelectAll.Left = this.splitContainer1.Left + 8;
            this.checkSelectAll.Visible = true;
            this.checkSelectAll.BringToFront();

            this.dataGridView.ForceResize();

            this.lblRowsInGrid.Text = $@"Settings in grid: {this.dataGridView.Rows.Count}";
        }

        /// <summary>
        /// If more than one grid row is highlighted, only those rows are set. Otherwise every
        /// DataRow is set while the grid is unbound, and the table is then rebound.
        /// UpdateGridDisplay runs again because rebinding regenerates the columns and loses their
        /// headers, visibility and sort.
        /// </summary>
        private void SetCheckBoxForAllRows(bool pCheck)
        {
            this.Cursor = Cursors.WaitCursor;
            // With a null table, the null-conditional makes Rows.Count null, so both null and
            // empty tables return here.
            if (_dataTable?.Rows.Count == null || _dataTable.Rows.Count == 0)
            {
                return;
            }

            if (this.dataGridView.SelectedRows.Count > 1) 
            {
                foreach (var row in dataGridView.SelectedRows)
                {
                    ((DataGridViewRow)row).Cells["selected"].Value = pCheck;
                }

            }
            else
            {
                this.dataGridView.DataSource = null;

                foreach (var row in _dataTable.Rows)
                {
                    ((DataRow)row)["selected"] = pCheck;
                }

                this.dataGridView.DataSource = _dataTable;
                UpdateGridDisplay();
            }

            this.Cursor = Cursors.Default;
        }

        #endregion


        #region Control Events

        private void FormChooseConfigurationSettings_Load(object sender, EventArgs e)
        {
            Calranex.Utility.Logger.Log("Entering FormChooseConfigurationSettings");
            // we need to populate grid from backup DB!
            if (GlobalItems.RestoreMode != COBRASRestoreType.Briefcase) return;
            if (!DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection) return;  // don't bother!
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev < 46) return;  // too old to support dynamic configuration table restore

            ReloadData();
        }

        private void DataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only column 0 counts, because SetOrdinal(0) places "selected" there. A RowIndex of
            // -1 is a header click.
            if (e.ColumnIndex != 0 || e.RowIndex < 0) return;

            // user clicked on the checkbox, let's set the "off" to be the opposite of the current selection!
            bool setting = !this.dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
            this.dataGridView.Rows[e.RowIndex].Cells["selected"].Value = setting;
        }

        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e == null || e.RowIndex < 0)
            {
                // what?
                return;
            }

            // A double-click on any cell of a data row toggles that row's "selected" value.
            this.dataGridView.Rows[e.RowIndex].Cells["selected"].Value =
                !this.dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        private void CheckSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckBoxForAllRows(this.checkSelectAll.Checked);
        }

        #endregion

        /// <summary>
        /// Reads the whole configuration table from the backup database. A failed fetch is logged
        /// and leaves the grid unbound.
        /// </summary>
        private void AddRowsToGrid()
        {
            string query = @"SELECT * FROM cuc_Configuration";
            if (query.Length == 0)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                return;
            }

            this.Cursor = Cursors.WaitCursor;
            this.dataGridView.DataSource = null;
            // Checked to match the new column's default of true. This raises CheckedChanged before
            // the fetch has filled _dataTable.
            this.checkSelectAll.Checked = true;

            DbFetchResult result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out _dataTable, false);
            if (!result.Successful)
            {
                Calranex.Utility.Logger.Log("(error) fetching handlers in ButtonAddHandlersToGrid_Click on FormChooseConfigurationSettings:" + query + "\nError=" + result.ErrorDetails);
                return;
            }
            DataColumn newcolumn = new DataColumn {DataType = typeof (bool), ColumnName = @"selected"};
            // Adding a column with a DefaultValue fills that value into rows already in the table,
            // so every fetched setting starts as true.
            newcolumn.DefaultValue = true;
            _dataTable.Columns.Add(newcolumn);
            newcolumn.SetOrdinal(0); // put it up front

            try
            {
                this.dataGridView.DataSource = _dataTable;
            }
            catch (Exception oe)
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                Calranex.Utility.Logger.Log("(error) binding dataset to grid in buttonAddRowsToGrid_Click on FormChooseConfigurationSettings:" + oe.Message, true,
                    true, false, false, true);
            }

            UpdateGridDisplay();
        }

        private void FormChooseConfigurationSettings_Shown(object sender, EventArgs e)
        {
            // No data means Load skipped the fetch or the fetch returned no rows, so the page
            // moves itself on with the base class's Next handler.
            if (_dataTable == null || _dataTable.Rows.Count == 0)
            {
                ButtonNext_Click(null, new EventArgs());
            }
            _pageLoaded = true;
            // Called directly so the description of the row selected at binding time appears now
            // that _pageLoaded is true.
            DataGridView_SelectionChanged(sender, e);
        }

        // fetch the localized description for the setting we just selected and show it
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (!_pageLoaded) { return;  }

            if (this.dataGridView.CurrentRow == null) { Console.WriteLine(@"What?"); return; }
            // Uses the FullName cell of the current row, which is not always a checked row.
            this.textSettingDescription.Text = FetchSettingDescription(this.dataGridView.CurrentRow.Cells["FullName"].Value.ToString());
        }

        /// <summary>
        /// Looks up the setting's English (language code 1033) localized text on the destination
        /// server, passing the full name as the query parameter. The result is "Name:", two
        /// newlines, then the text, or "Description not found." when the lookup returns null or
        /// empty.
        /// </summary>
        private string FetchSettingDescription(string pFullName)
        {
            var query = $@"SELECT localizedname from vw_localizedtext where languagecode=1033 AND localizationkey=?";
            string piDisplayName = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(query, true, "", pFullName);

            if (String.IsNullOrEmpty(piDisplayName))
            {
                piDisplayName = pFullName + @":" + Environment.NewLine + Environment.NewLine + "Description not found.";
                return piDisplayName;
            }
            piDisplayName = pFullName + @":" + Environment.NewLine + Environment.NewLine + piDisplayName;
            return piDisplayName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.checkSelectAll = new CheckBox();
            this.openFileDialog1 = new OpenFileDialog();
            this.splitContainer1 = new SplitContainer();
            this.lblRowsInGrid = new Label();
            this.dataGridView = new CustomDataGridView();
            this.labelSettingDescription = new Label();
            this.textSettingDescription = new TextBox();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)this.dataGridView).BeginInit();
            this.SuspendLayout();
            //
            // checkSelectAll
            //
            this.checkSelectAll.AutoSize = true;
            this.checkSelectAll.Location = new Point(250, 57);
            this.checkSelectAll.Name = "checkSelectAll";
            this.checkSelectAll.Size = new Size(15, 14);
            this.checkSelectAll.TabIndex = 77;
            this.checkSelectAll.UseVisualStyleBackColor = true;
            this.checkSelectAll.Visible = false;
            this.checkSelectAll.CheckedChanged += new EventHandler(this.CheckSelectAll_CheckedChanged);
            //
            // openFileDialog1
            //
            this.openFileDialog1.FileName = "openFileDialog1";
            //
            // splitContainer1
            //
            this.splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.splitContainer1.Location = new Point(12, 95);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.lblRowsInGrid);
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView);
            this.splitContainer1.Panel2.Controls.Add(this.labelSettingDescription);
            this.splitContainer1.Panel2.Controls.Add(this.textSettingDescription);
            this.splitContainer1.Size = new Size(861, 351);
            this.splitContainer1.SplitterDistance = 577;
            this.splitContainer1.TabIndex = 84;
            //
            // lblRowsInGrid
            //
            this.lblRowsInGrid.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblRowsInGrid.AutoSize = true;
            this.lblRowsInGrid.Location = new Point(3, 338);
            this.lblRowsInGrid.Name = "lblRowsInGrid";
            this.lblRowsInGrid.Size = new Size(77, 13);
            this.lblRowsInGrid.TabIndex = 84;
            this.lblRowsInGrid.Text = "Rows in grid: 0";
            //
            // dataGridView
            //
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeColumns = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.Location = new Point(3, 3);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.Size = new Size(571, 332);
            this.dataGridView.TabIndex = 83;
            this.dataGridView.CellClick += new DataGridViewCellEventHandler(this.DataGridView_CellClick);
            this.dataGridView.CellDoubleClick += new DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            this.dataGridView.SelectionChanged += new EventHandler(this.DataGridView_SelectionChanged);
            //
            // labelSettingDescription
            //
            this.labelSettingDescription.AutoSize = true;
            this.labelSettingDescription.ForeColor = Color.Blue;
            this.labelSettingDescription.Location = new Point(3, 8);
            this.labelSettingDescription.Name = "labelSettingDescription";
            this.labelSettingDescription.Size = new Size(99, 13);
            this.labelSettingDescription.TabIndex = 85;
            this.labelSettingDescription.Text = "Setting Description:";
            //
            // textSettingDescription
            //
            this.textSettingDescription.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textSettingDescription.Location = new Point(3, 24);
            this.textSettingDescription.Multiline = true;
            this.textSettingDescription.Name = "textSettingDescription";
            this.textSettingDescription.ReadOnly = true;
            this.textSettingDescription.Size = new Size(273, 311);
            this.textSettingDescription.TabIndex = 0;
            //
            // FormChooseConfigurationSettings
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.ClientSize = new Size(881, 504);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.checkSelectAll);
            this.Name = "FormChooseConfigurationSettings";
            this.Text = "ERROR";
            this.Load += new EventHandler(this.FormChooseConfigurationSettings_Load);
            this.Shown += new EventHandler(this.FormChooseConfigurationSettings_Shown);
            this.Controls.SetChildIndex(this.checkSelectAll, 0);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)this.dataGridView).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
