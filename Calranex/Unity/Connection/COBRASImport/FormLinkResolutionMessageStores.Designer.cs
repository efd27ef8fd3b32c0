namespace Calranex.Unity.Connection.COBRASImport {
    public partial class FormLinkResolutionMessageStores {
        private global::System.Windows.Forms.Button buttonCopyToAllUnmappedRows;
        private global::System.Windows.Forms.Button buttonRefresh;
        private CustomDataGridView dataGridView;
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        private void InitializeComponent() {
            buttonCopyToAllUnmappedRows = new System.Windows.Forms.Button();
            buttonRefresh = new System.Windows.Forms.Button();
            dataGridView = new CustomDataGridView();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView).BeginInit();
            SuspendLayout();
            //
            //ButtonCopyToAllUnmappedRows
            //
            buttonCopyToAllUnmappedRows.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            buttonCopyToAllUnmappedRows.Enabled = false;
            buttonCopyToAllUnmappedRows.Image = Calranex.Unity.Connection.COBRASImport.Properties.Resources.copy_24;
            buttonCopyToAllUnmappedRows.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            buttonCopyToAllUnmappedRows.Location = new System.Drawing.Point(12, 491);
            buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            buttonCopyToAllUnmappedRows.Size = new System.Drawing.Size(167, 35);
            buttonCopyToAllUnmappedRows.TabIndex = 111;
            buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
            buttonCopyToAllUnmappedRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            buttonCopyToAllUnmappedRows.Click += new System.EventHandler(ButtonCopyToAllUnmappedRows_Click);
            //
            //ButtonRefresh
            //
            buttonRefresh.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            buttonRefresh.Image = Calranex.Unity.Connection.COBRASImport.Properties.Resources.refresh_24;
            buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            buttonRefresh.Location = new System.Drawing.Point(751, 491);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new System.Drawing.Size(84, 35);
            buttonRefresh.TabIndex = 110;
            buttonRefresh.Text = "&Refresh   ";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += new System.EventHandler(ButtonRefresh_Click);
            //
            //dataGridView
            //
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            dataGridView.Location = new System.Drawing.Point(12, 119);
            dataGridView.MultiSelect = false;
            dataGridView.Name = "dataGridView";
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersVisible = false;
            dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView.ShowEditingIcon = false;
            dataGridView.Size = new System.Drawing.Size(823, 366);
            dataGridView.TabIndex = 109;
            dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(DataGridView_CellDoubleClick);
            dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(DataGridView_CellFormatting);
            dataGridView.SelectionChanged += new System.EventHandler(DataGridView_SelectionChanged);
            //
            //FormLinkResolutionMessageStores
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.ClientSize = new System.Drawing.Size(847, 584);
            Controls.Add(this.buttonCopyToAllUnmappedRows);
            Controls.Add(this.buttonRefresh);
            Controls.Add(this.dataGridView);
            Name = "FormLinkResolutionMessageStores";
            this.Text = "ERROR";
            Load += new System.EventHandler(FormLinkResolutionMessageStores_Load);
            Shown += new System.EventHandler(FormLinkResolutionMessageStores_Shown);
            this.VisibleChanged += new System.EventHandler(FormLinkResolutionMessageStores_VisibleChanged);
            Controls.SetChildIndex(this.dataGridView, 0);
            Controls.SetChildIndex(this.buttonRefresh, 0);
            Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
            ((System.ComponentModel.ISupportInitialize)this.dataGridView).EndInit();
            this.ResumeLayout(false);
        }
    }
}
