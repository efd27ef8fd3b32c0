namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormLinkResolutionSubscribers : FrmWizardPageBase
    {
        private System.ComponentModel.IContainer components;

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.buttonCopyToAllUnmappedRows = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.dataGridView = new Calranex.Unity.Connection.COBRASImport.CustomDataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCopyToAllUnmappedRows
            // 
            this.buttonCopyToAllUnmappedRows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCopyToAllUnmappedRows.Enabled = false;
            this.buttonCopyToAllUnmappedRows.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.copy_24;
            this.buttonCopyToAllUnmappedRows.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonCopyToAllUnmappedRows.Location = new System.Drawing.Point(12, 491);
            this.buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            this.buttonCopyToAllUnmappedRows.Size = new System.Drawing.Size(167, 35);
            this.buttonCopyToAllUnmappedRows.TabIndex = 105;
            this.buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
            this.buttonCopyToAllUnmappedRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            this.buttonCopyToAllUnmappedRows.Click += new System.EventHandler(this.ButtonCopyToAllUnmappedRows_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRefresh.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.refresh_24;
            this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonRefresh.Location = new System.Drawing.Point(751, 491);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(84, 35);
            this.buttonRefresh.TabIndex = 104;
            this.buttonRefresh.Text = "&Refresh   ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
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
            this.dataGridView.Size = new System.Drawing.Size(823, 366);
            this.dataGridView.TabIndex = 106;
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellDoubleClick);
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView_CellFormatting);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.dataGridView_SelectionChanged);
            // 
            // FormLinkResolutionSubscribers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(847, 584);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.buttonCopyToAllUnmappedRows);
            this.Controls.Add(this.buttonRefresh);
            this.Name = "FormLinkResolutionSubscribers";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormLinkResolutionSubscribers_Load);
            this.VisibleChanged += new System.EventHandler(this.FormLinkResolutionSubscribers_VisibleChanged);
            this.Shown += new System.EventHandler(this.FormLinkResolutionSubscribers_Shown);
            this.Controls.SetChildIndex(this.buttonRefresh, 0);
            this.Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        internal System.Windows.Forms.Button buttonCopyToAllUnmappedRows;
        internal System.Windows.Forms.Button buttonRefresh;
        internal CustomDataGridView dataGridView;
    }
}
