/*
 * A wizard page lists the users picked on FormChooseSubscribers and lets the operator assign each
 * one a replacement user, chosen from a lookup dialog. Each row lives in one string-only DataTable
 * whose columns are named after TableColumnNames, and the grid, the mapping queries and the
 * validation all read that same table. Load creates the table, VisibleChanged or Refresh fill it
 * through ReloadData, and Shown waits on _formLoaded before skipping the page when no rows exist.
 * GetMappings and GetMapping hand the result to callers, and OKToProceed blocks advancing while
 * any row has an empty RemoteObjectId.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Calranex.Utility;
using Calranex.Unity.Connection.COBRASImport.Properties;

#endregion

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormUserMoveReplacementMap : FrmWizardPageBase
    {
        #region Declarations

        /// <summary>
        /// Backing field for Default; the FormClosed handler sets it back to null, so the next
        /// Default access builds a new form instead of returning a closed one.
        /// </summary>
        private static FormUserMoveReplacementMap _defaultInstance;

        /// <summary>
        /// Each member name becomes a string column of the same name in _dataTable and in the
        /// grid's bound columns, and every cell lookup uses ToString() of a member, so renaming a
        /// member changes the column name everywhere at once.
        /// </summary>
        private enum TableColumnNames
        {
            DisplayName,
            DtmfAccessId,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName
        }

        private DataTable _dataTable;

        /// <summary>
        /// Set by LoadData after it adds the selected users, and by VisibleChanged; the Shown
        /// handler waits until it becomes true.
        /// </summary>
        private bool _formLoaded;

        public static FormUserMoveReplacementMap Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormUserMoveReplacementMap();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        #endregion

        #region Events

        private static void DefaultInstance_FormClosed(
            object sender,
            FormClosedEventArgs
                e)
        {
            _defaultInstance = null;
        }

        #endregion

        #region Methods

        public FormUserMoveReplacementMap()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one MappingObjectDetails per table row, in table row order, with ObjectId and
        /// DisplayName as the old side and RemoteObjectId and RemoteDisplayName as the new side. A
        /// row not yet mapped yields an empty NewObjectId and the description "[UNMAPPED]".
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            var result = new List<MappingObjectDetails>();

            foreach (DataRow vLoopRow in _dataTable.Rows)
            {
                var ms = new MappingObjectDetails
                {
                    OldObjectId = vLoopRow[TableColumnNames.ObjectId.ToString()].ToString(),
                    OldObjectDescription = vLoopRow[TableColumnNames.DisplayName.ToString()].ToString(),
                    NewObjectId = vLoopRow[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    NewObjectDescription = vLoopRow[TableColumnNames.RemoteDisplayName.ToString()].ToString()
                };
                result.Add(ms);
            }

            return result;
        }

        /// <summary>
        /// Scans the rows and returns the RemoteObjectId of the first row whose ObjectId equals the
        /// argument under ordinal string equality. It returns an empty string both when no row
        /// matches and when the matching row is still unmapped.
        /// </summary>
        public string GetMapping(
            string pSourceUserObjectId)
        {
            foreach (DataRow vLoopRow in _dataTable.Rows)
            {
                if (vLoopRow[TableColumnNames.ObjectId.ToString()].ToString().Equals(pSourceUserObjectId))
                {
                    return vLoopRow[TableColumnNames.RemoteObjectId.ToString()].ToString();
                }
            }

            return "";
        }


        /// <summary>
        /// The first call creates the table; later calls only remove its rows, and columns are then
        /// added for every TableColumnNames member.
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

            // This affects string comparisons done by the table itself, such as Select and
            // DataView sorting; it does not affect the Equals calls used elsewhere in this class.
            _dataTable.CaseSensitive = false;

            foreach (var vTN in Enum.GetNames(typeof(TableColumnNames)))
            {
                _dataTable.Columns.Add(vTN, typeof(string));
            }
        }

        /// <summary>
        /// Looks up grid columns by name, so it must run after DataSource is bound to _dataTable
        /// and columns have been generated. The two id columns are hidden but stay in the grid, so
        /// cell lookups by name still work.
        /// </summary>
        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Moving User Display Name";
            dataGridView.Columns[TableColumnNames.DtmfAccessId.ToString()].HeaderText = "Extension";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText =
                "Replacement User Name on Source Server";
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
        /// The grid is unbound while LoadData refills the table and then rebound, which regenerates
        /// its columns; UpdateGridDisplay then reapplies headers, hidden columns and the sort.
        /// </summary>
        private void ReloadData()
        {
            dataGridView.DataSource = null;
            LoadData();
            dataGridView.DataSource = _dataTable;

            UpdateGridDisplay();
        }

        private void LoadData()
        {
            _dataTable.Clear();

            // In these four restore modes the table is left empty and _formLoaded is not set here;
            // VisibleChanged sets it, and Shown then sees zero rows and skips the page.
            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                return;
            }

            foreach (UserObjectDetails user in FormChooseSubscribers.Default.GetSelectedUsers())
            {
                // New rows start with an empty RemoteObjectId and the marker "[UNMAPPED]".
                // OKToProceed tests the empty id, and CellFormatting tests the marker text.
                AddUserToGrid(user.ObjectId, user.DisplayName, "", "[UNMAPPED]", user.Extension);
            }

            _formLoaded = true;
        }

        private void AddUserToGrid(
            string pObjectId,
            string pName,
            string pConnectionObjectId,
            string pConnectionDisplayName,
            string pDtmfAccessId)
        {
            try
            {
                // Rows.Add() appends the row before any field is set, so an exception partway
                // through leaves a partly filled row in the table; the error is logged and loading
                // continues.
                DataRow newItem = _dataTable.Rows.Add();
                newItem[TableColumnNames.DisplayName.ToString()] = pName;
                newItem[TableColumnNames.DtmfAccessId.ToString()] = pDtmfAccessId;
                newItem[TableColumnNames.ObjectId.ToString()] = pObjectId;
                newItem[TableColumnNames.RemoteObjectId.ToString()] = pConnectionObjectId;
                newItem[TableColumnNames.RemoteDisplayName.ToString()] = pConnectionDisplayName;
            }
            catch (Exception ex1)
            {
                Logger.Log("(error) adding user to grid, name=" + pName + "\r\nerror=" + ex1.Message, true, true,
                    false, false, true, false, false);
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Shows a message and returns false at the first row with an empty RemoteObjectId. An
        /// empty table returns true.
        /// </summary>
        public override bool OKToProceed()
        {
            foreach (DataRow r in _dataTable.Rows)
            {
                // ensure all users are mapped
                if (r[TableColumnNames.RemoteObjectId.ToString()].ToString().Length == 0)
                {
                    MessageBox.Show(@"All users must be mapped to another user to act as a replacement reference when migrating the user to the target Connection server.");
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Handles

        private void FormUserMoveReplacementMap_Load(
            object sender,
            EventArgs e)
        {
            Logger.Log("Entering FormUserMoveReplacementMap", true, true, false, false, false, false, false);
            InitalizeDataTable();
        }

        private void ButtonRefresh_Click(
            object sender,
            EventArgs e)
        {
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// Copies the current row's replacement id and name into every row whose RemoteObjectId is
        /// empty, and leaves mapped rows alone. For example, if A is mapped to X while B and C are
        /// empty, running this with A current sets B and C to X.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(
            object sender,
            EventArgs e)
        {
            if (dataGridView.CurrentRow == null)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                return;
            }

            var value = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            var name = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();

            foreach (DataGridViewRow r in dataGridView.Rows)
            {
                // Cells are bound to _dataTable, so writing through the grid updates the rows that
                // GetMappings and OKToProceed read.
                if (string.IsNullOrEmpty(r.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    r.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = value;
                    r.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = name;
                }
            }

            UpdateGridDisplay();
        }

        private void FormUserMoveReplacementMap_Shown(
            object sender,
            EventArgs e)
        {
            // Pumps the message queue every 50 ms so other handlers can run and set _formLoaded;
            // the loop ends only once one of them has done so.
            while (!_formLoaded)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }

            // With no users to map, the page advances itself by simulating a click on Next.
            if (_dataTable.Rows.Count == 0)
            {
                ButtonNext_Click(this, new EventArgs());
            }
        }

        private void FormUserMoveReplacementMap_VisibleChanged(
            object sender,
            EventArgs e)
        {
            // The refill below runs only when the form becomes visible with an empty table, so
            // existing mappings survive hiding and reshowing the page. It reloads only in
            // HotModeConnectionToConnection with at least one selected user, and it sets
            // _formLoaded in every case so the Shown loop can finish.
            if (!Visible)
            {
                return;
            }

            if (_dataTable.Rows.Count > 0)
            {
                return;
            }

            if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection &&
                FormChooseSubscribers.Default.GetSelectedUsers().Count > 0)
            {
                ReloadData();
            }

            _formLoaded = true;
        }

        #endregion

        private void DataGridView_CellFormatting(
            object sender,
            DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // The style is applied only while formatting the cell at column index 0, but it
                // colors the whole row, so each row is set once per repaint: Tomato for the marker
                // text, MediumSeaGreen otherwise.
                if (e.ColumnIndex != 0)
                {
                    return;
                }

                DataGridViewRow r = dataGridView.Rows[e.RowIndex];
                if (r.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                {
                    r.DefaultCellStyle.BackColor = Color.Tomato;
                }
                else
                {
                    r.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                }
            }
            catch (Exception ex1)
            {
                // An exception here, such as a null cell Value, is written to the console and the
                // row keeps its previous color.
                Console.WriteLine(ex1);
            }
        }

        private void DataGridView_CellDoubleClick(
            object sender,
            DataGridViewCellEventArgs e)
        {
            // Double-clicking the header row reports RowIndex -1.
            if (e.RowIndex < 0)
            {
                return;
            }

            DataGridViewRow r = dataGridView.Rows[e.RowIndex];

            // Builds a comma-separated list of every source ObjectId in single quotes, for example
            // 'a','b'; the trailing comma is trimmed before the list goes to the selection dialog.
            var userObjectIdList = "";
            foreach (var listItem in GetMappings())
            {
                userObjectIdList += $"'{listItem.OldObjectId}',";
            }

            if (userObjectIdList.Length > 0)
            {
                userObjectIdList = userObjectIdList.TrimEnd(',');
            }

            using (
                var connectionObjectSelectionForm = new FrmSelectObjectFromConnection(SearchObjectType.Subscriber, 0,
                    true, userObjectIdList))
            {
                // Cancel leaves the row unchanged. Any other result writes the dialog's
                // TargetObjectId and TargetDisplayName into the current row and enables the copy
                // button.
                if (connectionObjectSelectionForm.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value =
                    connectionObjectSelectionForm.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value =
                    connectionObjectSelectionForm.TargetDisplayName;

                buttonCopyToAllUnmappedRows.Enabled = true;
                UpdateGridDisplay();
            }
        }

        private void DataGridView_SelectionChanged(
            object sender,
            EventArgs e)
        {
            // Also skipped while the grid is unbound during ReloadData, when selection changes can
            // fire before cells exist.
            if (dataGridView.SelectedRows.Count < 1)
            {
                return;
            }

            if (dataGridView.DataSource == null)
            {
                return;
            }

            DataGridViewRow r = dataGridView.SelectedRows[0];

            // Copying is offered only when the selected row already has a non-empty replacement
            // id.
            buttonCopyToAllUnmappedRows.Enabled =
                !string.IsNullOrEmpty(r.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
        }

        /// <summary>
        /// Disposes the designer components container along with the form.
        /// </summary>
        protected override void Dispose(
            bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;


        /// <summary>
        /// Designer setup: the grid is read-only with single full-row selection and no user adds or
        /// deletes, and all grid, button and form event handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView = new CustomDataGridView();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonCopyToAllUnmappedRows = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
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
            this.dataGridView.Location = new System.Drawing.Point(12, 129);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.Size = new System.Drawing.Size(750, 335);
            this.dataGridView.TabIndex = 87;
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRefresh.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.refresh_24;
            this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonRefresh.Location = new System.Drawing.Point(678, 471);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(84, 35);
            this.buttonRefresh.TabIndex = 89;
            this.buttonRefresh.Text = "&Refresh   ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
            // 
            // buttonCopyToAllUnmappedRows
            // 
            this.buttonCopyToAllUnmappedRows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCopyToAllUnmappedRows.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.copy_24;
            this.buttonCopyToAllUnmappedRows.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonCopyToAllUnmappedRows.Location = new System.Drawing.Point(11, 471);
            this.buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            this.buttonCopyToAllUnmappedRows.Size = new System.Drawing.Size(167, 35);
            this.buttonCopyToAllUnmappedRows.TabIndex = 90;
            this.buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
            this.buttonCopyToAllUnmappedRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            this.buttonCopyToAllUnmappedRows.Click += new System.EventHandler(this.ButtonCopyToAllUnmappedRows_Click);
            // 
            // FormUserMoveReplacementMap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(774, 562);
            this.Controls.Add(this.buttonCopyToAllUnmappedRows);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormUserMoveReplacementMap";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormUserMoveReplacementMap_Load);
            this.Shown += new System.EventHandler(this.FormUserMoveReplacementMap_Shown);
            this.VisibleChanged += new System.EventHandler(this.FormUserMoveReplacementMap_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.buttonRefresh, 0);
            this.Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        private CustomDataGridView dataGridView;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Button buttonCopyToAllUnmappedRows;
    }
}
