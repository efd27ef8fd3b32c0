using Calranex.Unity.Connection.COBRASImport.Properties;

namespace Calranex.Unity.Connection.COBRASImport
{
	public partial class FormLinkResolutionSwitches : FrmWizardPageBase
    {
		//Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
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

        //NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
		    this.buttonCopyToAllUnmappedRows = new System.Windows.Forms.Button();
		    this.buttonRefresh = new System.Windows.Forms.Button();
		    this.dataGridView = new Calranex.Unity.Connection.COBRASImport.CustomDataGridView();
		    this.labelPhoneSystemRefWarning = new System.Windows.Forms.Label();
		    ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
		    this.SuspendLayout();
		    // 
		    // buttonCopyToAllUnmappedRows
		    // 
		    this.buttonCopyToAllUnmappedRows.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		    this.buttonCopyToAllUnmappedRows.Enabled = false;
		    this.buttonCopyToAllUnmappedRows.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.copy_24;
		    this.buttonCopyToAllUnmappedRows.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
		    this.buttonCopyToAllUnmappedRows.Location = new System.Drawing.Point(12, 491);
		    this.buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
		    this.buttonCopyToAllUnmappedRows.Size = new System.Drawing.Size(167, 35);
		    this.buttonCopyToAllUnmappedRows.TabIndex = 99;
		    this.buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
		    this.buttonCopyToAllUnmappedRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    this.buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
		    this.buttonCopyToAllUnmappedRows.Click += new System.EventHandler(this.ButtonCopyToAllUnmappedRows_Click);
		    // 
		    // buttonRefresh
		    // 
		    this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		    this.buttonRefresh.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.refresh_24;
		    this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
		    this.buttonRefresh.Location = new System.Drawing.Point(751, 491);
		    this.buttonRefresh.Name = "buttonRefresh";
		    this.buttonRefresh.Size = new System.Drawing.Size(84, 35);
		    this.buttonRefresh.TabIndex = 98;
		    this.buttonRefresh.Text = "&Refresh   ";
		    this.buttonRefresh.UseVisualStyleBackColor = true;
		    this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
		    // 
		    // dataGridView
		    // 
		    this.dataGridView.AllowUserToAddRows = false;
		    this.dataGridView.AllowUserToDeleteRows = false;
		    this.dataGridView.AllowUserToResizeRows = false;
		    this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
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
		    this.dataGridView.TabIndex = 97;
		    this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
		    this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
		    this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
		    // 
		    // labelPhoneSystemRefWarning
		    // 
		    this.labelPhoneSystemRefWarning.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		    this.labelPhoneSystemRefWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		    this.labelPhoneSystemRefWarning.ForeColor = System.Drawing.Color.Red;
		    this.labelPhoneSystemRefWarning.Location = new System.Drawing.Point(7, 119);
		    this.labelPhoneSystemRefWarning.Name = "labelPhoneSystemRefWarning";
		    this.labelPhoneSystemRefWarning.Size = new System.Drawing.Size(834, 46);
		    this.labelPhoneSystemRefWarning.TabIndex = 100;
		    this.labelPhoneSystemRefWarning.Text = "label1";
		    this.labelPhoneSystemRefWarning.Visible = false;
		    // 
		    // FormLinkResolutionSwitches
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    this.ClientSize = new System.Drawing.Size(847, 584);
		    this.Controls.Add(this.labelPhoneSystemRefWarning);
		    this.Controls.Add(this.buttonCopyToAllUnmappedRows);
		    this.Controls.Add(this.buttonRefresh);
		    this.Controls.Add(this.dataGridView);
		    this.Name = "FormLinkResolutionSwitches";
		    this.Text = "ERROR";
		    this.Load += new System.EventHandler(this.FormLinkResolutionSwitches_Load);
		    this.Shown += new System.EventHandler(this.FormLinkResolutionSwitches_Shown);
		    this.VisibleChanged += new System.EventHandler(this.FormLinkResolutionSwitches_VisibleChanged);
		    this.Controls.SetChildIndex(this.dataGridView, 0);
		    this.Controls.SetChildIndex(this.buttonRefresh, 0);
		    this.Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
		    this.Controls.SetChildIndex(this.labelPhoneSystemRefWarning, 0);
		    ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
		    this.ResumeLayout(false);

		}
        private System.Windows.Forms.Button buttonCopyToAllUnmappedRows;
        private System.Windows.Forms.Button buttonRefresh;
        private Calranex.Unity.Connection.COBRASImport.CustomDataGridView dataGridView;
        private System.Windows.Forms.Label labelPhoneSystemRefWarning;
	
        private enum TableColumnNames 
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName
        }
	}
}
