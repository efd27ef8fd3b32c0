using System.ComponentModel;

namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FormLinkResolutionCallHandlers
    {
        #region - Windows Form Designer generated code -

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            buttonCopyToAllUnmappedRows = new System.Windows.Forms.Button();
            buttonRefresh = new System.Windows.Forms.Button();
            dataGridView = new Calranex.Unity.Connection.COBRASImport.CustomDataGridView();
            ((System.ComponentModel.ISupportInitialize)(dataGridView)).BeginInit();
            SuspendLayout();
            // 
            // buttonCopyToAllUnmappedRows
            // 
            buttonCopyToAllUnmappedRows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            buttonCopyToAllUnmappedRows.Enabled = false;
            buttonCopyToAllUnmappedRows.Image = Properties.Resources.copy_24;
            buttonCopyToAllUnmappedRows.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            buttonCopyToAllUnmappedRows.Location = new System.Drawing.Point(12, 491);
            buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            buttonCopyToAllUnmappedRows.Size = new System.Drawing.Size(167, 35);
            buttonCopyToAllUnmappedRows.TabIndex = 102;
            buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
            buttonCopyToAllUnmappedRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            buttonCopyToAllUnmappedRows.Click += ButtonCopyToAllUnmappedRows_Click;
            // 
            // buttonRefresh
            // 
            buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            buttonRefresh.Image = Properties.Resources.refresh_24;
            buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            buttonRefresh.Location = new System.Drawing.Point(751, 491);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new System.Drawing.Size(84, 35);
            buttonRefresh.TabIndex = 101;
            buttonRefresh.Text = "&Refresh   ";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += ButtonRefresh_Click;
            // 
            // dataGridView
            // 
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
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
            dataGridView.TabIndex = 100;
            dataGridView.CellDoubleClick += DataGridView_CellDoubleClick;
            dataGridView.CellFormatting += DataGridView_CellFormatting;
            dataGridView.SelectionChanged += DataGridView_SelectionChanged;
            // 
            // FormLinkResolutionCallHandlers
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            ClientSize = new System.Drawing.Size(847, 584);
            Controls.Add(buttonCopyToAllUnmappedRows);
            Controls.Add(buttonRefresh);
            Controls.Add(dataGridView);
            Name = "FormLinkResolutionCallHandlers";
            Text = "ERROR";
            Load += FormLinkResolutionCallHandlers_Load;
            Shown += FormLinkResolutionCallHandlers_Shown;
            VisibleChanged += FormLinkResolutionCallHandlers_VisibleChanged;
            Controls.SetChildIndex(this.dataGridView, 0);
            Controls.SetChildIndex(this.buttonRefresh, 0);
            Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
            ((System.ComponentModel.ISupportInitialize)(dataGridView)).EndInit();
            ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Button buttonCopyToAllUnmappedRows;
        private System.Windows.Forms.Button buttonRefresh;
        private CustomDataGridView dataGridView;
    }
}
