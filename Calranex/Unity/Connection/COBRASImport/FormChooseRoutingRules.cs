/*
 * A wizard page that lets the user pick routing rules from the directory backup database to
 * restore. On load it counts phone systems in the backup and may show a warning or lock the page.
 * Otherwise it resets the controls and, in tenant restore modes, loads every rule at once. Loading
 * runs the query on a background task while a modal splash screen blocks the UI thread; the task
 * swaps in a new table, binds it on the UI thread and closes the splash. Each row's check state
 * lives in that table's "selected" column, which the two public selection methods read back
 * through the grid rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport {
    public class FormChooseRoutingRules : FrmWizardPageBase {
        #region Default Instance

        private static FormChooseRoutingRules _defaultInstance;

        /// <summary>
        /// Creates the shared instance on first access; the FormClosed handler clears it, so the
        /// next access builds a fresh form instead of returning a closed one.
        /// </summary>
        public static FormChooseRoutingRules Default {
            get {
                if (_defaultInstance == null) {
                    _defaultInstance = new FormChooseRoutingRules();
                    _defaultInstance.FormClosed += defaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }


        private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e) {
            _defaultInstance = null;
        }

        #endregion

        /// <summary>
        /// The table bound to the grid; the background fetch replaces this reference through an out
        /// parameter, so any earlier reference to the table no longer reflects the grid.
        /// </summary>
        private DataTable _dataTableCsv = new DataTable();
        /// <summary>
        /// Shown modally for the length of each fetch and closed from the fetch task through
        /// CloseSplash; the same instance is reused for every fetch.
        /// </summary>
        private readonly FrmSplashScreen _splashScreen = new FrmSplashScreen();

        public FormChooseRoutingRules() {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the bound grid rows in their displayed (sorted) order and keeps those whose
        /// "selected" cell holds a boxed true; false or DBNull counts as unselected, and an empty
        /// grid yields an empty list.
        /// </summary>
        public List<ObjectDetails> GetSelectedRoutingRules() {
            List<ObjectDetails> _selectedObjectDetails = new List<ObjectDetails>();

            foreach (DataGridViewRow oRow in dataGridView.Rows) {
                if (oRow.Cells["selected"].Value.Equals(true)) {
                    ObjectDetails details = new ObjectDetails();
                    details.ObjectId = oRow.Cells["ObjectId"].Value.ToString();
                    details.DisplayName = oRow.Cells["DisplayName"].Value.ToString();
                    _selectedObjectDetails.Add(details);
                }
            }
            return _selectedObjectDetails;
        }

        public bool IsAtLeastOneItemSelectedForRestore() {
            // Uses the same boxed-true test as GetSelectedRoutingRules, stops at the first match,
            // and is false for an empty grid.
            bool _result = dataGridView.Rows.Cast<DataGridViewRow>().Any(oRow => oRow.Cells["selected"].Value.Equals(true));

            return _result;
        }

        /// <summary>
        /// Returns the page to its starting state; the two combo entries must match, lower-cased,
        /// the case labels in UpdateInputOptions and buttonAddRowsToGrid_Click, and setting
        /// SelectedIndex raises SelectedIndexChanged, which hides the filter text box.
        /// </summary>
        private void ReloadData() {
            InitalizeCsvDataTable();

            lblRowsInGrid.Text = "Routing rules in grid: 0";
            checkSelectAll.Checked = false;

            comboObjectSelectionType.Items.Clear();
            comboObjectSelectionType.Items.Add("All Routing Rules");
            comboObjectSelectionType.Items.Add("Routing Rules with this string in their display name");
            comboObjectSelectionType.SelectedIndex = 0;

            buttonAddRowsToGrid.Visible = true;
            comboObjectSelectionType.Visible = true;
        }

        private void UpdateGridDisplay() {
            // No columns means nothing has been bound yet (or a fetch failed), so there are no
            // named columns to style.
            if (dataGridView.Columns.Count == 0) {
                return;
            }

            dataGridView.Columns["selected"].HeaderText = " ";
            dataGridView.Columns["DisplayName"].HeaderText = "Display Name";
            dataGridView.Columns["objectid"].Visible = false;

            if (dataGridView.Rows.Count < 1) {
                checkSelectAll.Visible = false;
                lblRowsInGrid.Text = "Routing rules in grid: 0";
            } else {
                dataGridView.Columns["selected"].Frozen = true;
                dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                dataGridView.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(dataGridView.Font, System.Drawing.FontStyle.Bold);

                // Rows are shown alphabetically by display name, which is also the order
                // GetSelectedRoutingRules returns them in.
                dataGridView.Sort(dataGridView.Columns["DisplayName"], ListSortDirection.Ascending);

                // Places the select-all box over the header of the frozen "selected" column, whose
                // header text was blanked above, so it acts as that column's header.
                checkSelectAll.Top = dataGridView.Top + 5;
                checkSelectAll.Left = dataGridView.Left + 5;
                checkSelectAll.Visible = true;
                checkSelectAll.BringToFront();

                dataGridView.ForceResize();
                lblRowsInGrid.Text = "Routing rules in grid: " + dataGridView.Rows.Count;
            }
        }

        /// <summary>
        /// Edits the table directly while the grid is unbound, then rebinds; rebinding regenerates
        /// the grid columns, which is why UpdateGridDisplay runs again to restore headers, hidden
        /// column and sort.
        /// </summary>
        private void SetCheckBoxForAllRows(bool pCheck) {
            Cursor = Cursors.WaitCursor;

            dataGridView.DataSource = null;

            foreach (DataRow drow in _dataTableCsv.Rows) {
                drow["selected"] = pCheck;
            }

            dataGridView.DataSource = _dataTableCsv;

            UpdateGridDisplay();

            Cursor = Cursors.Default;
        }

        private void InitalizeCsvDataTable() {
            // Only the rows are cleared; once a "selected" column exists, the early return keeps
            // the columns from being added a second time.
            _dataTableCsv.Clear();
            if (_dataTableCsv.Columns.Contains("selected")) {
                return;
            }

            // Case Insensitive table
            _dataTableCsv.CaseSensitive = false;

            _dataTableCsv.Columns.Add("selected", typeof(bool), " ");

            _dataTableCsv.Columns.Add("displayname", typeof(string));
            _dataTableCsv.Columns.Add("objectid", typeof(string));
        }


        /// <summary>
        /// The text box starts hidden and read-only, and only the substring option opens it;
        /// unknown combo text breaks into an attached debugger and leaves it hidden.
        /// </summary>
        private void UpdateInputOptions() {
            textGeneric.ReadOnly = true;
            textGeneric.Visible = false;

            switch (comboObjectSelectionType.Text.ToLower()) {
                case "all routing rules":
                    //no input required
                    break;
                case "routing rules with this string in their display name":
                    textGeneric.ReadOnly = false;
                    textGeneric.Visible = true;
                    textGeneric.Enabled = true;
                    break;
                default:
                    if (Debugger.IsAttached) {
                        Debugger.Break();
                    }
                    break;
            }
        }

        private void DisableAllControls() {
            buttonAddRowsToGrid.Enabled = false;
            comboObjectSelectionType.Enabled = false;
            dataGridView.Enabled = false;
        }

        /// <summary>
        /// The phone-system check applies only to version 10.5 or later in tenant-to-tenant mode.
        /// Example: 0 switches in the backup and a dedicated target blocks; switches present and a
        /// shared target blocks; 0 switches and a shared target only warns; any other combination
        /// hides the warning.
        /// </summary>
        private void FormChooseRoutingRules_Load(object sender, EventArgs e) {
            Logger.Log("Entering FormChooseRoutingRules");

            //disable if tenant has no phone system in backup csv 
            if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10,5,0,0,0) && GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) {
                var _phoneSystemCount = DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM Switches");

                if (_phoneSystemCount == 0 && !GlobalItems.IsTenantInSharedMode) {
                    labelRRWarningMessage.Text = "You can not select routing rules for restoration as you are migrating data from a shared phone system tenant onto a dedicated phone system tenant.";
                    labelRRWarningMessage.Visible = true;

                    DisableAllControls();

                    Logger.Log("(info) " + labelRRWarningMessage.Text);

                    // Returning here skips ReloadData, so the combo stays empty and the grid
                    // unfilled.
                    return;
                } else if (_phoneSystemCount != 0 && GlobalItems.IsTenantInSharedMode) {
                    // disable routing rule selection if tenant is in shared mode 
                    labelRRWarningMessage.Text = "You can not select routing rules for restoration as you are migrating data from a dedicated phone system tenant onto a shared phone system tenant.";
                    labelRRWarningMessage.Visible = true;

                    DisableAllControls();

                    Logger.Log("(info) " + labelRRWarningMessage.Text);
                    
                    return;
                } else if (_phoneSystemCount == 0 && GlobalItems.IsTenantInSharedMode) {
                    labelRRWarningMessage.Text = "You are migrating data from a shared phone system tenant onto another shared phone system tenant, COBRAS will skip all routing rule’ conditions. You have to update all routing rule condition' manually after migration for selected routing rules.";
                    labelRRWarningMessage.Visible = true;
                    Logger.Log("(info) " + labelRRWarningMessage.Text);
                } else {
                    labelRRWarningMessage.Visible = false;
                }
            }

            ReloadData();
            // The combo was just set to "All Routing Rules", so this immediate load fetches every
            // restorable rule without user input.
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone) {
                buttonAddRowsToGrid_Click(sender, e);
            }
        }

        private void DataGridView_CellClick(object sender, DataGridViewCellEventArgs e) {
            // Single clicks toggle only in column 0, which holds "selected" because the fetch
            // moves it there; the header row (RowIndex -1) is ignored.
            if (e.ColumnIndex != 0) {
                return;
            }
            // if the checkbox column is clicked, toggle the checkbox
            if (e.RowIndex < 0) {
                return;
            }

            // The grid is read-only with programmatic editing, so the value is flipped in code;
            // anything that is not true, including DBNull, becomes true.
            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        /// <summary>
        /// Unlike a single click, a double click toggles the row from any column.
        /// </summary>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            if (e == null) {
                return;
            }
            if (e.RowIndex < 0) {
                return;
            }

            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        /// <summary>
        /// Also fires when Checked is set in code, as in ReloadData and before each fetch, but only
        /// if the value actually changes.
        /// </summary>
        private void CheckSelectAll_CheckedChanged(object sender, EventArgs e) {
            SetCheckBoxForAllRows(checkSelectAll.Checked);
        }

        private void buttonAddRowsToGrid_Click(object sender, EventArgs e) {
            // Need a query and a csv from which to load rows into the grid

            DbFetchResult ret;
            var strSql = "";

            // Rows flagged Undeletable are never offered.
            strSql = "SELECT DisplayName, ObjectId FROM CUC_RoutingRules WHERE Undeletable = 0";

            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) {
                strSql = "SELECT DisplayName, ObjectId FROM CUC_RoutingRules WHERE Undeletable = 0";
            }

            switch (comboObjectSelectionType.Text.ToLower()) 
            {
                case "all routing rules":
                    //No SQL constraints
                    break;
                case "routing rules with this string in their display name":
                    // Example: typing " Main's " adds " AND DisplayName LIKE '%main''s%'" because
                    // the text is trimmed, lower-cased, and each single quote doubled to stay
                    // inside the quoted pattern.
                    strSql += " AND DisplayName LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
                    break;
                default:
                    if (Debugger.IsAttached) {
                        Debugger.Break();
                    }
                    // After logging, the query runs with no added filter.
                    Logger.Log("(error) invalid selection passed to buttonAddRowsToGrid_Click:" + comboObjectSelectionType.Text, true, true, false, false, true, false, false);
                    break;
            }

            if (strSql.Length == 0) {
                if (Debugger.IsAttached) {
                    Debugger.Break();
                }
                return;
            }

            Cursor = Cursors.WaitCursor;
            // The button stays disabled until ShowDialog returns, so a second load cannot start
            // while one is running.
            buttonAddRowsToGrid.Enabled = false;

            dataGridView.DataSource = null;
            // Matches the default of true given to the new "selected" column, so the select-all
            // box agrees with the freshly loaded rows.
            checkSelectAll.Checked = true;

            // The task ends by calling CloseSplash on both the success and the failure path, which
            // is what lets the ShowDialog call below return.
            Task.Factory.StartNew(() => {
                // This delay is required to guarantee the progress bar actually shows up - or at least most times
                // https://social.msdn.microsoft.com/Forums/en-US/c1474b49-8d09-46e6-8572-cd9d383ccf52/form-showdialog-from-another-thread-never-shows-visual-controls?forum=csharpgeneral
                Thread.Sleep(10);

                // The out parameter replaces the field itself with the newly filled table.
                ret = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strSql, out _dataTableCsv);

                if (!ret.Successful) {
                    if (Debugger.IsAttached) {
                        Debugger.Break();
                    }
                    Logger.Log("(error) fetching Routing rules in buttonAddRowsToGrid_Click on FormChooseRoutingrules:" + strSql + "\nError=" + ret.ErrorDetails);
                } else {

                    // Defaulting to true starts every fetched rule as selected; SetOrdinal(0)
                    // makes it column 0, which DataGridView_CellClick depends on.
                    DataColumn _isSelected = new DataColumn {
                        DataType = typeof(Boolean),
                        ColumnName = "selected"
                    };
                    _isSelected.DefaultValue = true;
                    _dataTableCsv.Columns.Add(_isSelected);
                    // Move this column to the first position
                    _isSelected.SetOrdinal(0);

                    BindGridToDataSource();
                }

                CloseSplash();
            });
            // Blocks the UI thread here, while still pumping messages, until the task closes the
            // splash.
            _splashScreen.ShowDialog(this);

            Cursor = Cursors.Default;
            buttonAddRowsToGrid.Enabled = true;
        }

        private delegate void BindGridToDataSourceDelegate();

        /// <summary>
        /// Called from the fetch task, so it re-invokes itself on the grid's thread; Invoke waits
        /// for completion, so binding finishes before the task goes on to CloseSplash.
        /// </summary>
        private void BindGridToDataSource() {
            if (dataGridView.InvokeRequired) {
                dataGridView.Invoke(new BindGridToDataSourceDelegate(BindGridToDataSource));
                return;
            }

            try {
                dataGridView.DataSource = _dataTableCsv;
            } catch (Exception e) {
                if (Debugger.IsAttached) {
                    Debugger.Break();
                }
                Logger.Log("(error) binding dataset to grid in BindGridToDataSource on FormChooseRoutingrules:" + e.Message, true, true, false, false, true, false, false);
            }
            UpdateGridDisplay();
        }

        private void comboObjectSelectionType_SelectedIndexChanged(object sender, EventArgs e) {
            UpdateInputOptions();
        }

        #region Close Splash

        private delegate void CloseSplashDelegate();

        /// <summary>
        /// Marshals to the form's thread with the same Invoke pattern, since the form can only be
        /// closed from the thread that owns it.
        /// </summary>
        private void CloseSplash() {
            if (_splashScreen == null) {
                return;
            }
            if (InvokeRequired) {
                Invoke(new CloseSplashDelegate(CloseSplash));
                return;
            }
            _splashScreen.Close();
        }

        #endregion Close Splash

		/// <summary>
		/// Releases designer-created components before the base form disposes its controls.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		private void InitializeComponent() {
            this.dataGridView = new Calranex.Unity.Connection.COBRASImport.CustomDataGridView();
            this.lblRowsInGrid = new System.Windows.Forms.Label();
            this.checkSelectAll = new System.Windows.Forms.CheckBox();
            this.buttonAddRowsToGrid = new System.Windows.Forms.Button();
            this.comboObjectSelectionType = new System.Windows.Forms.ComboBox();
            this.textGeneric = new System.Windows.Forms.TextBox();
            this.labelRRWarningMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeColumns = false;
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
            this.dataGridView.Size = new System.Drawing.Size(741, 359);
            this.dataGridView.TabIndex = 83;
            this.dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellClick);
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            // 
            // lblRowsInGrid
            // 
            this.lblRowsInGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRowsInGrid.AutoSize = true;
            this.lblRowsInGrid.Location = new System.Drawing.Point(14, 486);
            this.lblRowsInGrid.Name = "lblRowsInGrid";
            this.lblRowsInGrid.Size = new System.Drawing.Size(77, 13);
            this.lblRowsInGrid.TabIndex = 95;
            this.lblRowsInGrid.Text = "Rows in grid: 0";
            // 
            // checkSelectAll
            // 
            this.checkSelectAll.AutoSize = true;
            this.checkSelectAll.Location = new System.Drawing.Point(15, 66);
            this.checkSelectAll.Name = "checkSelectAll";
            this.checkSelectAll.Size = new System.Drawing.Size(15, 14);
            this.checkSelectAll.TabIndex = 96;
            this.checkSelectAll.UseVisualStyleBackColor = true;
            this.checkSelectAll.Visible = false;
            this.checkSelectAll.CheckedChanged += new System.EventHandler(this.CheckSelectAll_CheckedChanged);
            // 
            // buttonAddRowsToGrid
            // 
            this.buttonAddRowsToGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddRowsToGrid.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.more_24;
            this.buttonAddRowsToGrid.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAddRowsToGrid.Location = new System.Drawing.Point(653, 55);
            this.buttonAddRowsToGrid.Name = "buttonAddRowsToGrid";
            this.buttonAddRowsToGrid.Size = new System.Drawing.Size(100, 30);
            this.buttonAddRowsToGrid.TabIndex = 97;
            this.buttonAddRowsToGrid.Text = "&Add";
            this.buttonAddRowsToGrid.UseVisualStyleBackColor = true;
            this.buttonAddRowsToGrid.Click += new System.EventHandler(this.buttonAddRowsToGrid_Click);
            // 
            // comboObjectSelectionType
            // 
            this.comboObjectSelectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboObjectSelectionType.FormattingEnabled = true;
            this.comboObjectSelectionType.Location = new System.Drawing.Point(14, 59);
            this.comboObjectSelectionType.Name = "comboObjectSelectionType";
            this.comboObjectSelectionType.Size = new System.Drawing.Size(243, 21);
            this.comboObjectSelectionType.TabIndex = 98;
            this.comboObjectSelectionType.SelectedIndexChanged += new System.EventHandler(this.comboObjectSelectionType_SelectedIndexChanged);
            // 
            // textGeneric
            // 
            this.textGeneric.Location = new System.Drawing.Point(281, 58);
            this.textGeneric.Name = "textGeneric";
            this.textGeneric.Size = new System.Drawing.Size(289, 20);
            this.textGeneric.TabIndex = 100;
            this.textGeneric.Visible = false;
            // 
            // labelRRWarningMessage
            // 
            this.labelRRWarningMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelRRWarningMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRRWarningMessage.ForeColor = System.Drawing.Color.Red;
            this.labelRRWarningMessage.Location = new System.Drawing.Point(12, 85);
            this.labelRRWarningMessage.Name = "labelRRWarningMessage";
            this.labelRRWarningMessage.Size = new System.Drawing.Size(741, 32);
            this.labelRRWarningMessage.TabIndex = 101;
            this.labelRRWarningMessage.Text = "labelRRWarningMessage";
            this.labelRRWarningMessage.Visible = false;
            // 
            // FormChooseRoutingRules
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(768, 554);
            this.Controls.Add(this.labelRRWarningMessage);
            this.Controls.Add(this.textGeneric);
            this.Controls.Add(this.comboObjectSelectionType);
            this.Controls.Add(this.buttonAddRowsToGrid);
            this.Controls.Add(this.checkSelectAll);
            this.Controls.Add(this.lblRowsInGrid);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormChooseRoutingRules";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormChooseRoutingRules_Load);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.lblRowsInGrid, 0);
            this.Controls.SetChildIndex(this.checkSelectAll, 0);
            this.Controls.SetChildIndex(this.buttonAddRowsToGrid, 0);
            this.Controls.SetChildIndex(this.comboObjectSelectionType, 0);
            this.Controls.SetChildIndex(this.textGeneric, 0);
            this.Controls.SetChildIndex(this.labelRRWarningMessage, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The grid is the custom type because UpdateGridDisplay calls its ForceResize after each
        /// rebind.
        /// </summary>
        private CustomDataGridView dataGridView;
        internal System.Windows.Forms.Label lblRowsInGrid;
		internal System.Windows.Forms.CheckBox checkSelectAll;
		internal System.Windows.Forms.Button buttonAddRowsToGrid;
        internal System.Windows.Forms.ComboBox comboObjectSelectionType;
        internal System.Windows.Forms.TextBox textGeneric;
        private System.Windows.Forms.Label labelRRWarningMessage;
    }
}
