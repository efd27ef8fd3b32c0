using System;
using System.Windows.Forms;

using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormChoosePostGreetingRecordings : FrmWizardPageBase
    {
        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label lblRowsInGrid;
        internal System.Windows.Forms.CheckBox checkSelectAll;
        internal System.Windows.Forms.Button buttonAddRowsToGrid;
        internal System.Windows.Forms.ComboBox comboObjectSelectionType;
        internal System.Windows.Forms.ComboBox comboObjectList;
        internal System.Windows.Forms.Label labelExtRangeTo;
        internal System.Windows.Forms.TextBox textExtHigh;
        internal System.Windows.Forms.TextBox textExtLow;
        internal System.Windows.Forms.TextBox textObjectID;
        internal System.Windows.Forms.TextBox textGeneric;
        private CustomDataGridView dataGridView;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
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
            this.lblRowsInGrid.TabIndex = 83;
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
            this.dataGridView.Location = new System.Drawing.Point(14, 90);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.Size = new System.Drawing.Size(741, 392);
            this.dataGridView.TabIndex = 82;
            this.dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellClick);
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            // 
            // checkSelectAll
            // 
            this.checkSelectAll.AutoSize = true;
            this.checkSelectAll.Location = new System.Drawing.Point(262, 57);
            this.checkSelectAll.Name = "checkSelectAll";
            this.checkSelectAll.Size = new System.Drawing.Size(15, 14);
            this.checkSelectAll.TabIndex = 77;
            this.checkSelectAll.UseVisualStyleBackColor = true;
            this.checkSelectAll.Visible = false;
            this.checkSelectAll.CheckedChanged += new System.EventHandler(this.CheckSelectAll_CheckedChanged);
            // 
            // buttonAddRowsToGrid
            // 
            this.buttonAddRowsToGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddRowsToGrid.Image = Calranex.Unity.Connection.COBRASImport.Properties.Resources.more_24;
            this.buttonAddRowsToGrid.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAddRowsToGrid.Location = new System.Drawing.Point(655, 56);
            this.buttonAddRowsToGrid.Name = "buttonAddRowsToGrid";
            this.buttonAddRowsToGrid.Size = new System.Drawing.Size(100, 30);
            this.buttonAddRowsToGrid.TabIndex = 73;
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
            this.comboObjectSelectionType.Size = new System.Drawing.Size(243, 21);
            this.comboObjectSelectionType.TabIndex = 72;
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
            this.comboObjectList.Location = new System.Drawing.Point(267, 56);
            this.comboObjectList.Name = "comboObjectList";
            this.comboObjectList.Size = new System.Drawing.Size(286, 21);
            this.comboObjectList.Sorted = true;
            this.comboObjectList.TabIndex = 81;
            // 
            // labelExtRangeTo
            // 
            this.labelExtRangeTo.AutoSize = true;
            this.labelExtRangeTo.Location = new System.Drawing.Point(377, 60);
            this.labelExtRangeTo.Name = "labelExtRangeTo";
            this.labelExtRangeTo.Size = new System.Drawing.Size(16, 13);
            this.labelExtRangeTo.TabIndex = 80;
            this.labelExtRangeTo.Text = "to";
            this.labelExtRangeTo.Visible = false;
            // 
            // textExtHigh
            // 
            this.textExtHigh.Location = new System.Drawing.Point(399, 57);
            this.textExtHigh.MaxLength = 20;
            this.textExtHigh.Name = "textExtHigh";
            this.textExtHigh.Size = new System.Drawing.Size(129, 20);
            this.textExtHigh.TabIndex = 79;
            this.textExtHigh.Visible = false;
            // 
            // textExtLow
            // 
            this.textExtLow.Location = new System.Drawing.Point(263, 57);
            this.textExtLow.MaxLength = 20;
            this.textExtLow.Name = "textExtLow";
            this.textExtLow.Size = new System.Drawing.Size(121, 20);
            this.textExtLow.TabIndex = 78;
            this.textExtLow.Visible = false;
            // 
            // textObjectID
            // 
            this.textObjectID.Location = new System.Drawing.Point(264, 58);
            this.textObjectID.Name = "textObjectID";
            this.textObjectID.Size = new System.Drawing.Size(289, 20);
            this.textObjectID.TabIndex = 76;
            this.textObjectID.Visible = false;
            // 
            // textGeneric
            // 
            this.textGeneric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textGeneric.Location = new System.Drawing.Point(263, 59);
            this.textGeneric.MaxLength = 120;
            this.textGeneric.Name = "textGeneric";
            this.textGeneric.Size = new System.Drawing.Size(289, 20);
            this.textGeneric.TabIndex = 74;
            // 
            // FormChoosePostGreetingRecordings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.ClientSize = new System.Drawing.Size(768, 556);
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
            this.MinimumSize = new System.Drawing.Size(784, 592);
            this.Name = "FormChoosePostGreetingRecordings";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormChoosePostGreetingRecordings_Load);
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
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
