namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FormLinkResolutionPartitions
    {
        private System.ComponentModel.IContainer components;
        private CustomDataGridView dataGridView;
        private System.Windows.Forms.Button buttonRefreshGrid;
        private System.Windows.Forms.Button buttonCopyToAllUnmappedRows;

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
            this.dataGridView = new CustomDataGridView();
            this.buttonRefreshGrid = new System.Windows.Forms.Button();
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
            this.dataGridView.Location = new System.Drawing.Point(12, 119);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.Size = new System.Drawing.Size(841, 344);
            this.dataGridView.TabIndex = 83;
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            // 
            // buttonRefreshGrid
            // 
            this.buttonRefreshGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRefreshGrid.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.refresh_24;
            this.buttonRefreshGrid.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonRefreshGrid.Location = new System.Drawing.Point(769, 469);
            this.buttonRefreshGrid.Name = "buttonRefreshGrid";
            this.buttonRefreshGrid.Size = new System.Drawing.Size(84, 27);
            this.buttonRefreshGrid.TabIndex = 85;
            this.buttonRefreshGrid.Text = "&Refresh   ";
            this.buttonRefreshGrid.UseVisualStyleBackColor = true;
            this.buttonRefreshGrid.Visible = false;
            this.buttonRefreshGrid.Click += new System.EventHandler(this.ButtonRefreshGrid_Click);
            // 
            // buttonCopyToAllUnmappedRows
            // 
            this.buttonCopyToAllUnmappedRows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCopyToAllUnmappedRows.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.copy_24;
            this.buttonCopyToAllUnmappedRows.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonCopyToAllUnmappedRows.Location = new System.Drawing.Point(12, 469);
            this.buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            this.buttonCopyToAllUnmappedRows.Size = new System.Drawing.Size(178, 27);
            this.buttonCopyToAllUnmappedRows.TabIndex = 86;
            this.buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows    ";
            this.buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            this.buttonCopyToAllUnmappedRows.Click += new System.EventHandler(this.ButtonCopyToAllUnmappedRows_Click);
            // 
            // FormLinkResolutionPartitions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(865, 554);
            this.Controls.Add(this.buttonCopyToAllUnmappedRows);
            this.Controls.Add(this.buttonRefreshGrid);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormLinkResolutionPartitions";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormLinkResolutionPartitions_Load);
            this.Shown += new System.EventHandler(this.FormLinkResolutionPartitions_Shown);
            this.VisibleChanged += new System.EventHandler(this.FormLinkResolutionPartitions_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.buttonRefreshGrid, 0);
            this.Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
