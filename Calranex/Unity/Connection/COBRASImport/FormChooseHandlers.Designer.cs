namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FormChooseHandlers
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblRowsInGrid = new System.Windows.Forms.Label();
            this.dataGridView = new CustomDataGridView();
            this.checkSelectAll = new System.Windows.Forms.CheckBox();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.buttonAddRowsToGrid = new System.Windows.Forms.Button();
            this.comboObjectSelectionType = new System.Windows.Forms.ComboBox();
            this.comboObjectList = new System.Windows.Forms.ComboBox();
            this.labelExtRangeTo = new System.Windows.Forms.Label();
            this.textExtHigh = new System.Windows.Forms.TextBox();
            this.textExtLow = new System.Windows.Forms.TextBox();
            this.textObjectID = new System.Windows.Forms.TextBox();
            this.textGeneric = new System.Windows.Forms.TextBox();
            this.OpenFileDialog1 = new System.Windows.Forms.OpenFileDialog();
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
            this.lblRowsInGrid.TabIndex = 71;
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
            this.dataGridView.TabIndex = 70;
            this.dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            // 
            // checkSelectAll
            // 
            this.checkSelectAll.AutoSize = true;
            this.checkSelectAll.Location = new System.Drawing.Point(250, 57);
            this.checkSelectAll.Name = "checkSelectAll";
            this.checkSelectAll.Size = new System.Drawing.Size(15, 14);
            this.checkSelectAll.TabIndex = 65;
            this.checkSelectAll.UseVisualStyleBackColor = true;
            this.checkSelectAll.Visible = false;
            this.checkSelectAll.CheckedChanged += new System.EventHandler(this.CheckSelectAll_CheckedChanged);
            // 
            // buttonSelect
            // 
            this.buttonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelect.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.binoculars_32;
            this.buttonSelect.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSelect.Location = new System.Drawing.Point(548, 56);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(100, 30);
            this.buttonSelect.TabIndex = 63;
            this.buttonSelect.Text = "&Select  ";
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += new System.EventHandler(this.ButtonSelect_Click);
            // 
            // buttonAddRowsToGrid
            // 
            this.buttonAddRowsToGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddRowsToGrid.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.more_24;
            this.buttonAddRowsToGrid.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAddRowsToGrid.Location = new System.Drawing.Point(655, 56);
            this.buttonAddRowsToGrid.Name = "buttonAddRowsToGrid";
            this.buttonAddRowsToGrid.Size = new System.Drawing.Size(100, 30);
            this.buttonAddRowsToGrid.TabIndex = 61;
            this.buttonAddRowsToGrid.Text = "&Add";
            this.buttonAddRowsToGrid.UseVisualStyleBackColor = true;
            this.buttonAddRowsToGrid.Click += new System.EventHandler(this.ButtonAddHandlersToGrid_Click);
            // 
            // comboObjectSelectionType
            // 
            this.comboObjectSelectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboObjectSelectionType.FormattingEnabled = true;
            this.comboObjectSelectionType.Location = new System.Drawing.Point(14, 58);
            this.comboObjectSelectionType.Name = "comboObjectSelectionType";
            this.comboObjectSelectionType.Size = new System.Drawing.Size(232, 21);
            this.comboObjectSelectionType.TabIndex = 60;
            this.comboObjectSelectionType.SelectedIndexChanged += new System.EventHandler(this.ComboHandlerSelectionType_SelectedIndexChanged);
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
            this.comboObjectList.TabIndex = 69;
            // 
            // labelExtRangeTo
            // 
            this.labelExtRangeTo.AutoSize = true;
            this.labelExtRangeTo.Location = new System.Drawing.Point(377, 60);
            this.labelExtRangeTo.Name = "labelExtRangeTo";
            this.labelExtRangeTo.Size = new System.Drawing.Size(16, 13);
            this.labelExtRangeTo.TabIndex = 68;
            this.labelExtRangeTo.Text = "to";
            this.labelExtRangeTo.Visible = false;
            // 
            // textExtHigh
            // 
            this.textExtHigh.Location = new System.Drawing.Point(399, 57);
            this.textExtHigh.MaxLength = 20;
            this.textExtHigh.Name = "textExtHigh";
            this.textExtHigh.Size = new System.Drawing.Size(129, 20);
            this.textExtHigh.TabIndex = 67;
            this.textExtHigh.Visible = false;
            // 
            // textExtLow
            // 
            this.textExtLow.Location = new System.Drawing.Point(250, 57);
            this.textExtLow.MaxLength = 20;
            this.textExtLow.Name = "textExtLow";
            this.textExtLow.Size = new System.Drawing.Size(121, 20);
            this.textExtLow.TabIndex = 66;
            this.textExtLow.Visible = false;
            // 
            // textObjectID
            // 
            this.textObjectID.Location = new System.Drawing.Point(253, 58);
            this.textObjectID.Name = "textObjectID";
            this.textObjectID.Size = new System.Drawing.Size(289, 20);
            this.textObjectID.TabIndex = 64;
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
            this.textGeneric.TabIndex = 62;
            // 
            // OpenFileDialog1
            // 
            this.OpenFileDialog1.Filter = "CSV Files|*.csv|All Files |*.*";
            this.OpenFileDialog1.Title = "Select CSV File For Import";
            // 
            // FormChooseHandlers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(768, 554);
            this.Controls.Add(this.lblRowsInGrid);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.checkSelectAll);
            this.Controls.Add(this.buttonSelect);
            this.Controls.Add(this.buttonAddRowsToGrid);
            this.Controls.Add(this.comboObjectSelectionType);
            this.Controls.Add(this.comboObjectList);
            this.Controls.Add(this.labelExtRangeTo);
            this.Controls.Add(this.textExtHigh);
            this.Controls.Add(this.textExtLow);
            this.Controls.Add(this.textObjectID);
            this.Controls.Add(this.textGeneric);
            this.Name = "FormChooseHandlers";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormChooseHandlers_Load);
            this.Controls.SetChildIndex(this.textGeneric, 0);
            this.Controls.SetChildIndex(this.textObjectID, 0);
            this.Controls.SetChildIndex(this.textExtLow, 0);
            this.Controls.SetChildIndex(this.textExtHigh, 0);
            this.Controls.SetChildIndex(this.labelExtRangeTo, 0);
            this.Controls.SetChildIndex(this.comboObjectList, 0);
            this.Controls.SetChildIndex(this.comboObjectSelectionType, 0);
            this.Controls.SetChildIndex(this.buttonAddRowsToGrid, 0);
            this.Controls.SetChildIndex(this.buttonSelect, 0);
            this.Controls.SetChildIndex(this.checkSelectAll, 0);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.lblRowsInGrid, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        internal System.Windows.Forms.Label lblRowsInGrid;
        private CustomDataGridView dataGridView;
        internal System.Windows.Forms.CheckBox checkSelectAll;
        internal System.Windows.Forms.Button buttonSelect;
        internal System.Windows.Forms.Button buttonAddRowsToGrid;
        internal System.Windows.Forms.ComboBox comboObjectSelectionType;
        internal System.Windows.Forms.ComboBox comboObjectList;
        internal System.Windows.Forms.Label labelExtRangeTo;
        internal System.Windows.Forms.TextBox textExtHigh;
        internal System.Windows.Forms.TextBox textExtLow;
        internal System.Windows.Forms.TextBox textObjectID;
        internal System.Windows.Forms.TextBox textGeneric;
        internal System.Windows.Forms.OpenFileDialog OpenFileDialog1;



    }
}
