/*
 * Lets the user load schedules into a checkbox grid, filter them by display name, tick the ones to
 * restore and optionally include holidays. On load the page resets the filter combo, and in the
 * two tenant backup modes it fills the grid at once through the Add click handler. That handler
 * builds a query whose table, filter syntax and extra conditions depend on
 * GlobalItems.RestoreMode. It fetches the result into _dataTableCsv, puts a true-by-default
 * "selected" column first and binds the table to the grid. Select-all rewrites the table rows and
 * rebinds, row clicks edit grid cells directly, and GetSelectedSchedules and
 * IsAtLeastOneItemSelectedForRestore read the ticked grid rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormChooseSchedules : FrmWizardPageBase
    {
        /// <summary>
        /// Shared instance handed out by Default; it is cleared when that form closes, so the next
        /// access builds a fresh one instead of returning a disposed form.
        /// </summary>
        private static FormChooseSchedules _defaultInstance;
        private System.ComponentModel.IContainer components;

        public static FormChooseSchedules Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormChooseSchedules();
                    _defaultInstance.FormClosed += defaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }
        private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        /// <summary>
        /// Backing table for the grid; the fetch in ButtonAddRowsToGrid_Click replaces it through
        /// an out parameter, so the columns added by InitalizeCsvDataTable belong only to the
        /// instance created here.
        /// </summary>
        private DataTable _dataTableCsv = new DataTable();

        public FormChooseSchedules()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the grid rather than _dataTableCsv, so ticks changed by cell clicks are included;
        /// with no rows or no ticks it returns an empty list.
        /// </summary>
        public System.Collections.Generic.List<ObjectDetails> GetSelectedSchedules()
        {
            System.Collections.Generic.List<ObjectDetails> oSchedules = new System.Collections.Generic.List<ObjectDetails>();

            foreach (DataGridViewRow ir in dataGridView.Rows)
            {
                // Equals(true) matches only a boxed true, so any other cell value counts as not
                // selected.
                if (ir.Cells["selected"].Value.Equals(true))
                {
                    var sched = new ObjectDetails();

                    sched.ObjectId = ir.Cells["ObjectId"].Value.ToString();
                    sched.DisplayName = ir.Cells["DisplayName"].Value.ToString();

                    oSchedules.Add(sched);
                }
            }

            return oSchedules;
        }

        public bool RestoreHolidayData
        {
            get { return checkIncludeHolidays.Checked; }
        }

        /// <summary>
        /// Holidays alone are enough to restore, so the grid is scanned only when the holiday box
        /// is unchecked.
        /// </summary>
        public bool IsAtLeastOneItemSelectedForRestore() 
        {
            if (checkIncludeHolidays.Checked)
                return true;

            return dataGridView.Rows
                            .Cast<DataGridViewRow>()
                            .Any(oRow => oRow.Cells["selected"].Value.Equals(true));
        }

        /// <summary>
        /// Clearing the items leaves no selection, so setting SelectedIndex to 0 raises
        /// SelectedIndexChanged and UpdateInputOptions lays out the inputs for "All schedules".
        /// </summary>
        private void ReloadData()
        {
            InitalizeCsvDataTable();

            lblRowsInGrid.Text = "Schedules in grid: 0";
            // If this changes Checked, CheckSelectAll_CheckedChanged runs and writes false into
            // every row of the just-cleared table.
            checkSelectAll.Checked = false;

            comboObjectSelectionType.Items.Clear();
            comboObjectSelectionType.Items.Add("All schedules");
            comboObjectSelectionType.Items.Add("Schedules with this string in their display name");
            comboObjectSelectionType.SelectedIndex = 0;

            buttonAddRowsToGrid.Visible = true;
            comboObjectSelectionType.Visible = true;
        }

        /// <summary>
        /// Hides every input and then shows only what the chosen filter needs. The combo text is
        /// matched in lower case, so item captions must equal the case labels apart from case.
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

            switch (comboObjectSelectionType.Text.ToLower())
            {
                case "all schedules":
                    // none required
                    break;
                case "schedules with this string in their display name":
                    textGeneric.Visible = true;
                    textGeneric.ReadOnly = false;
                    textGeneric.Enabled = true;
                    break;
                default:
                    // An unknown caption breaks into an attached debugger; otherwise all inputs
                    // simply stay hidden.
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    // unknown string
                    break;
            }
        }

        /// <summary>
        /// Returns early when nothing is bound, such as after a failed fetch. Otherwise it sets
        /// headers, hides the id column, freezes the tick column, sorts by display name and lays
        /// the select-all box over the blank tick header.
        /// </summary>
        private void UpdateGridDisplay()
        {
            if (dataGridView.Columns.Count == 0)
                return;

            dataGridView.Columns["selected"].HeaderText = " ";
            dataGridView.Columns["DisplayName"].HeaderText = "Display Name";
            dataGridView.Columns["objectid"].Visible = false;
            
            if (dataGridView.Rows.Count < 1)
            {
                checkSelectAll.Visible = false;
                lblRowsInGrid.Text = "Schedules in grid: 0";
                return;
            }

            dataGridView.Columns["selected"].Frozen = true;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(dataGridView.Font, System.Drawing.FontStyle.Bold);

            dataGridView.Sort(dataGridView.Columns["DisplayName"], ListSortDirection.Ascending);

            // 5 px inside the grid's top-left corner puts the checkbox over the header of the
            // first column, whose header text is a single space.
            checkSelectAll.Top = dataGridView.Top + 5;
            checkSelectAll.Left = dataGridView.Left + 5;
            checkSelectAll.Visible = true;
            checkSelectAll.BringToFront();

            dataGridView.ForceResize();

            // For example, 12 bound rows give "Schedules in grid: 12".
            lblRowsInGrid.Text = "Schedules in grid: " + dataGridView.Rows.Count.ToString();
        }

        /// <summary>
        /// The grid is unbound while each row of _dataTableCsv is written, then rebound;
        /// UpdateGridDisplay reapplies headers, hidden column and sort to the new binding.
        /// </summary>
        private void SetCheckBoxForAllRows(bool pCheck)
        {
            this.Cursor = Cursors.WaitCursor;

            dataGridView.DataSource = null;

            foreach (DataRow row in _dataTableCsv.Rows)
            {
                row["selected"] = pCheck;
            }

            dataGridView.DataSource = _dataTableCsv;

            UpdateGridDisplay();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Rows are cleared on every call, but columns are added only once; an existing "selected"
        /// column marks the table as already shaped.
        /// </summary>
        private void InitalizeCsvDataTable()
        {
            _dataTableCsv.Clear();

            if ( _dataTableCsv.Columns.Contains( "selected" ) )
                return;

            _dataTableCsv.CaseSensitive = false;
            _dataTableCsv.Columns.Add("selected", typeof(bool), " ");
            _dataTableCsv.Columns.Add("displayname", typeof(string));
            _dataTableCsv.Columns.Add("objectid", typeof(string));
        }

        #region Event Handlers

        /// <summary>
        /// ReloadData leaves "All schedules" chosen, so the tenant backup modes get every schedule
        /// loaded without the user pressing Add.
        /// </summary>
        private void FormChooseSchedules_Load( object sender, EventArgs e )
        {
            Calranex.Utility.Logger.Log("Entering FormChooseSchedules", true, true, false, false, false, false, false);

            if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
            {
                checkIncludeHolidays.Text = "Copy holiday data (all holidays will be added/updated, none will be removed)";
            }

            ReloadData();

            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone)
            {
                ButtonAddRowsToGrid_Click(sender, e);
            }

        }

        private void ComboObjectSelectionType_SelectedIndexChanged( object sender, EventArgs e )
        {
            UpdateInputOptions();
        }

        /// <summary>
        /// Only the first column, which is "selected" after SetOrdinal(0), toggles on a single
        /// click; RowIndex -1 is the header row. EditMode is EditProgrammatically, so the value is
        /// set in code.
        /// </summary>
        private void DataGridView_CellClick( object sender, DataGridViewCellEventArgs e )
        {
            if (e.ColumnIndex != 0 || e.RowIndex < 0)
                return;

            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        /// <summary>
        /// A double-click toggles the tick from any column of a data row.
        /// </summary>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e == null || e.RowIndex < 0)
                return;

            dataGridView.Rows[ e.RowIndex ].Cells[ "selected" ].Value = !dataGridView.Rows[ e.RowIndex ].Cells[ "selected" ].Value.Equals(true);
        }

        /// <summary>
        /// Runs on programmatic changes too, as in ReloadData and before each fetch.
        /// </summary>
        private void CheckSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckBoxForAllRows(checkSelectAll.Checked);
        }
        
        /// <summary>
        /// Builds the query, fetches it into _dataTableCsv, adds the tick column and binds. The
        /// cursor and button are restored after both success and a reported failure.
        /// </summary>
        private void ButtonAddRowsToGrid_Click( object sender, EventArgs e )
        {
            string sql = "";

            // The four backup-based modes read the Schedules table through
            // DirectoryBackupDatabaseFunctions; the other modes read vw_Schedule on the current
            // connection server.
            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                sql = "SELECT DisplayName, ObjectId FROM Schedules";
            else
                sql = "SELECT DisplayName, ObjectId FROM vw_Schedule";

            string sqlWhere = "";

            switch ( comboObjectSelectionType.Text.ToLower() )
            {
                case "all schedules":
                    // no filtering reqd
                    break;

                case "schedules with this string in their display name":
                    // The filter text is trimmed, lowercased and has single quotes doubled to stay
                    // a valid literal; for example O'Hara becomes '%o''hara%'. The server branch
                    // lowercases DisplayName with fn_tolower and casts it to varchar(64) so the
                    // match ignores case.
                    if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
                        GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                        GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                        GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                        sqlWhere = " WHERE DisplayName LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
                    else
                        sqlWhere = " WHERE fn_tolower(DisplayName)::varchar(64) LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
                        
                    break;

                default:
                    if ( Debugger.IsAttached )
                        Debugger.Break();
                    Logger.Log("(error) invalid selection passed to buttonAddRowsToGrid_Click on FormChooseSchedules:" + comboObjectSelectionType.Text, 
                        true, true, false, false, true, false, false);
                    break;

            }

            // In hot mode, holiday schedules are excluded and rows are limited to the server's
            // primary location; the clause starts with WHERE or AND depending on whether a name
            // filter already exists.
            if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
            {
                if (string.IsNullOrEmpty(sqlWhere))
                    sqlWhere = string.Format(" WHERE isHoliday=0 AND owner_locationobjectid='{0}'",
                        GlobalItems.CurrentConnectionServer.PrimaryLocationObjectId);
                else
                    sqlWhere += string.Format(" AND isHoliday=0 AND owner_locationobjectid='{0}'",
                        GlobalItems.CurrentConnectionServer.PrimaryLocationObjectId);
            }

            sql += sqlWhere;

            if ( sql.Length == 0 )
            {
                if ( Debugger.IsAttached )
                    Debugger.Break();

                Logger.Log( "(error) empty SQL produced in buttonAddRowstoGrid_Click on FormChooseSchedules.cs", true, true, false, false, false, false, false);
                return;
            }

            this.Cursor = Cursors.WaitCursor;
            buttonAddRowsToGrid.Enabled = false;
            dataGridView.DataSource = null;
            // If this changes Checked, CheckSelectAll_CheckedChanged first rebinds the previous
            // table with every row ticked; the fetch below then replaces that table.
            checkSelectAll.Checked = true;

            DbFetchResult result;

            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(sql, out _dataTableCsv, false);
            else
                result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(sql, out _dataTableCsv, false);

            // On failure the grid stays unbound, because DataSource was cleared above, and only
            // the log shows the query and error.
            if ( !result.Successful )
            {
                if ( Debugger.IsAttached )
                    Debugger.Break();

                Logger.Log("(error) fetching schedules in buttonAddRowsToGrid_Click on FormChooseSchedules:" + sql + "\nError=" + result.ErrorDetails, 
                    true, true, false, false, false, false, false);
            }
            else
            {
                // The tick column is inserted at ordinal 0 with default true, so fetched rows
                // start selected. The ColumnIndex 0 check in CellClick and the frozen header
                // checkbox both depend on it being first.
                var dc = new DataColumn
                             {
                                 DataType = typeof (bool),
                                 ColumnName = "selected"
                             };
                dc.DefaultValue = true;
                _dataTableCsv.Columns.Add(dc);
                dc.SetOrdinal(0);

                try
                {
                    dataGridView.DataSource = _dataTableCsv;
                }
                catch ( Exception ex )
                {
                    if ( Debugger.IsAttached )
                        Debugger.Break();

                    Logger.Log("(error) binding dataset to grid in buttonAddRowsToGrid_Click on FormChooseSchedules:" + ex.Message, 
                        true, true, false, false, true, false, false);
                }

                UpdateGridDisplay();
            }

            this.Cursor = Cursors.Default;
            buttonAddRowsToGrid.Enabled = true;
        }


        #endregion


        /// <summary>
        /// Disposes designer components only on an explicit dispose, then lets the base class
        /// release the form.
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
        /// comboObjectList, textExtHigh, textExtLow, labelExtRangeTo and textObjectID start hidden,
        /// and UpdateInputOptions keeps them hidden for both filter choices. The label text set
        /// here is replaced by ReloadData.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblRowsInGrid = new System.Windows.Forms.Label();
            this.dataGridView = new Calranex.Unity.Connection.COBRASImport.CustomDataGridView();
            this.checkSelectAll = new System.Windows.Forms.CheckBox();
            this.buttonAddRowsToGrid = new System.Windows.Forms.Button();
            this.comboObjectSelectionType = new System.Windows.Forms.ComboBox();
            this.comboObjectList = new System.Windows.Forms.ComboBox();
            this.labelExtRangeTo = new System.Windows.Forms.Label();
            this.textExtHigh = new System.Windows.Forms.TextBox();
            this.textExtLow = new System.Windows.Forms.TextBox();
            this.textObjectID = new System.Windows.Forms.TextBox();
            this.textGeneric = new System.Windows.Forms.TextBox();
            this.checkIncludeHolidays = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // lblRowsInGrid
            // 
            this.lblRowsInGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRowsInGrid.AutoSize = true;
            this.lblRowsInGrid.Location = new System.Drawing.Point(13, 485);
            this.lblRowsInGrid.Name = "lblRowsInGrid";
            this.lblRowsInGrid.Size = new System.Drawing.Size(77, 13);
            this.lblRowsInGrid.TabIndex = 94;
            this.lblRowsInGrid.Text = "Rows in grid: 0";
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
            this.dataGridView.Location = new System.Drawing.Point(14, 109);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.Size = new System.Drawing.Size(741, 373);
            this.dataGridView.TabIndex = 93;
            this.dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellClick);
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            // 
            // checkSelectAll
            // 
            this.checkSelectAll.AutoSize = true;
            this.checkSelectAll.Location = new System.Drawing.Point(250, 57);
            this.checkSelectAll.Name = "checkSelectAll";
            this.checkSelectAll.Size = new System.Drawing.Size(15, 14);
            this.checkSelectAll.TabIndex = 88;
            this.checkSelectAll.UseVisualStyleBackColor = true;
            this.checkSelectAll.Visible = false;
            this.checkSelectAll.CheckedChanged += new System.EventHandler(this.CheckSelectAll_CheckedChanged);
            // 
            // buttonAddRowsToGrid
            // 
            this.buttonAddRowsToGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddRowsToGrid.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.more_24;
            this.buttonAddRowsToGrid.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAddRowsToGrid.Location = new System.Drawing.Point(655, 56);
            this.buttonAddRowsToGrid.Name = "buttonAddRowsToGrid";
            this.buttonAddRowsToGrid.Size = new System.Drawing.Size(100, 30);
            this.buttonAddRowsToGrid.TabIndex = 85;
            this.buttonAddRowsToGrid.Text = "&Add";
            this.buttonAddRowsToGrid.UseVisualStyleBackColor = true;
            this.buttonAddRowsToGrid.Click += new System.EventHandler(this.ButtonAddRowsToGrid_Click);
            // 
            // comboObjectSelectionType
            // 
            this.comboObjectSelectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboObjectSelectionType.FormattingEnabled = true;
            this.comboObjectSelectionType.Location = new System.Drawing.Point(14, 58);
            this.comboObjectSelectionType.Name = "comboObjectSelectionType";
            this.comboObjectSelectionType.Size = new System.Drawing.Size(232, 21);
            this.comboObjectSelectionType.TabIndex = 84;
            this.comboObjectSelectionType.SelectedIndexChanged += new System.EventHandler(this.ComboObjectSelectionType_SelectedIndexChanged);
            // 
            // comboObjectList
            // 
            this.comboObjectList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboObjectList.FormattingEnabled = true;
            this.comboObjectList.Items.AddRange(new object[] {
            "All users",
            "Users associated with this phone system",
            "Users associated with this search partition",
            "Users in this class of service",
            "Users in this CSV file",
            "Users in this extension range",
            "Users in this public distribution list",
            "Users with this string in their display name"});
            this.comboObjectList.Location = new System.Drawing.Point(250, 58);
            this.comboObjectList.Name = "comboObjectList";
            this.comboObjectList.Size = new System.Drawing.Size(286, 21);
            this.comboObjectList.Sorted = true;
            this.comboObjectList.TabIndex = 92;
            // 
            // labelExtRangeTo
            // 
            this.labelExtRangeTo.AutoSize = true;
            this.labelExtRangeTo.Location = new System.Drawing.Point(377, 60);
            this.labelExtRangeTo.Name = "labelExtRangeTo";
            this.labelExtRangeTo.Size = new System.Drawing.Size(16, 13);
            this.labelExtRangeTo.TabIndex = 91;
            this.labelExtRangeTo.Text = "to";
            this.labelExtRangeTo.Visible = false;
            // 
            // textExtHigh
            // 
            this.textExtHigh.Location = new System.Drawing.Point(399, 57);
            this.textExtHigh.MaxLength = 20;
            this.textExtHigh.Name = "textExtHigh";
            this.textExtHigh.Size = new System.Drawing.Size(129, 20);
            this.textExtHigh.TabIndex = 90;
            this.textExtHigh.Visible = false;
            // 
            // textExtLow
            // 
            this.textExtLow.Location = new System.Drawing.Point(250, 57);
            this.textExtLow.MaxLength = 20;
            this.textExtLow.Name = "textExtLow";
            this.textExtLow.Size = new System.Drawing.Size(121, 20);
            this.textExtLow.TabIndex = 89;
            this.textExtLow.Visible = false;
            // 
            // textObjectID
            // 
            this.textObjectID.Location = new System.Drawing.Point(253, 58);
            this.textObjectID.Name = "textObjectID";
            this.textObjectID.Size = new System.Drawing.Size(289, 20);
            this.textObjectID.TabIndex = 87;
            this.textObjectID.Visible = false;
            // 
            // textGeneric
            // 
            this.textGeneric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textGeneric.Location = new System.Drawing.Point(250, 59);
            this.textGeneric.MaxLength = 120;
            this.textGeneric.Name = "textGeneric";
            this.textGeneric.Size = new System.Drawing.Size(289, 20);
            this.textGeneric.TabIndex = 86;
            // 
            // checkIncludeHolidays
            // 
            this.checkIncludeHolidays.AutoSize = true;
            this.checkIncludeHolidays.Location = new System.Drawing.Point(14, 86);
            this.checkIncludeHolidays.Name = "checkIncludeHolidays";
            this.checkIncludeHolidays.Size = new System.Drawing.Size(441, 17);
            this.checkIncludeHolidays.TabIndex = 95;
            this.checkIncludeHolidays.Text = "Restore holidays from backup (all holidays will be added/updated, none will be rem" +
                "oved)";
            this.checkIncludeHolidays.UseVisualStyleBackColor = true;
            // 
            // FormChooseSchedules
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(768, 554);
            this.Controls.Add(this.checkIncludeHolidays);
            this.Controls.Add(this.lblRowsInGrid);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.checkSelectAll);
            this.Controls.Add(this.buttonAddRowsToGrid);
            this.Controls.Add(this.comboObjectSelectionType);
            this.Controls.Add(this.comboObjectList);
            this.Controls.Add(this.labelExtRangeTo);
            this.Controls.Add(this.textExtHigh);
            this.Controls.Add(this.textExtLow);
            this.Controls.Add(this.textObjectID);
            this.Controls.Add(this.textGeneric);
            this.Name = "FormChooseSchedules";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormChooseSchedules_Load);
            this.Controls.SetChildIndex(this.textGeneric, 0);
            this.Controls.SetChildIndex(this.textObjectID, 0);
            this.Controls.SetChildIndex(this.textExtLow, 0);
            this.Controls.SetChildIndex(this.textExtHigh, 0);
            this.Controls.SetChildIndex(this.labelExtRangeTo, 0);
            this.Controls.SetChildIndex(this.comboObjectList, 0);
            this.Controls.SetChildIndex(this.comboObjectSelectionType, 0);
            this.Controls.SetChildIndex(this.buttonAddRowsToGrid, 0);
            this.Controls.SetChildIndex(this.checkSelectAll, 0);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.lblRowsInGrid, 0);
            this.Controls.SetChildIndex(this.checkIncludeHolidays, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        internal System.Windows.Forms.Label lblRowsInGrid;
        /// <summary>
        /// CustomDataGridView supplies the ForceResize call used by UpdateGridDisplay.
        /// </summary>
        private CustomDataGridView dataGridView;
        internal System.Windows.Forms.CheckBox checkSelectAll;
        internal System.Windows.Forms.Button buttonAddRowsToGrid;
        internal System.Windows.Forms.ComboBox comboObjectSelectionType;
        internal System.Windows.Forms.ComboBox comboObjectList;
        internal System.Windows.Forms.Label labelExtRangeTo;
        internal System.Windows.Forms.TextBox textExtHigh;
        internal System.Windows.Forms.TextBox textExtLow;
        internal System.Windows.Forms.TextBox textObjectID;
        internal System.Windows.Forms.TextBox textGeneric;
        /// <summary>
        /// Read through RestoreHolidayData and IsAtLeastOneItemSelectedForRestore; its caption is
        /// changed on load in connection-to-connection hot mode.
        /// </summary>
        private System.Windows.Forms.CheckBox checkIncludeHolidays;
    }

}
