using System.Windows.Forms;

namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FormConflictResolutionSubscribersHotMode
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
            this.grpUpdateBox = new System.Windows.Forms.GroupBox();
            this.labelPartitionSelectionDescription = new System.Windows.Forms.Label();
            this.textNewAlias = new System.Windows.Forms.TextBox();
            this.labelNewAlias = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.comboNewPartition = new System.Windows.Forms.ComboBox();
            this.labelNewPartition = new System.Windows.Forms.Label();
            this.textNewDisplayName = new System.Windows.Forms.TextBox();
            this.textNewExtension = new System.Windows.Forms.TextBox();
            this.labelNewDisplayName = new System.Windows.Forms.Label();
            this.labelNewExtension = new System.Windows.Forms.Label();
            this.dataGridView = new Calranex.Unity.Connection.COBRASImport.CustomDataGridView();
            this.grpUpdateBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // grpUpdateBox
            // 
            this.grpUpdateBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpUpdateBox.Controls.Add(this.labelPartitionSelectionDescription);
            this.grpUpdateBox.Controls.Add(this.textNewAlias);
            this.grpUpdateBox.Controls.Add(this.labelNewAlias);
            this.grpUpdateBox.Controls.Add(this.buttonSave);
            this.grpUpdateBox.Controls.Add(this.buttonRefresh);
            this.grpUpdateBox.Controls.Add(this.comboNewPartition);
            this.grpUpdateBox.Controls.Add(this.labelNewPartition);
            this.grpUpdateBox.Controls.Add(this.textNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.textNewExtension);
            this.grpUpdateBox.Controls.Add(this.labelNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.labelNewExtension);
            this.grpUpdateBox.Location = new System.Drawing.Point(12, 304);
            this.grpUpdateBox.Name = "grpUpdateBox";
            this.grpUpdateBox.Size = new System.Drawing.Size(759, 184);
            this.grpUpdateBox.TabIndex = 89;
            this.grpUpdateBox.TabStop = false;
            this.grpUpdateBox.Text = "Migration partition selection";
            // 
            // labelPartitionSelectionDescription
            // 
            this.labelPartitionSelectionDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPartitionSelectionDescription.Location = new System.Drawing.Point(9, 21);
            this.labelPartitionSelectionDescription.Name = "labelPartitionSelectionDescription";
            this.labelPartitionSelectionDescription.Size = new System.Drawing.Size(744, 54);
            this.labelPartitionSelectionDescription.TabIndex = 98;
            this.labelPartitionSelectionDescription.Text = "The user will be assigned to the partition selected below.\r\nIf the extension or a" +
    "lias is not unique, the extension or alias will be automatically changed by adding" +
    " a suffix.";
            // 
            // textNewAlias
            // 
            this.textNewAlias.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textNewAlias.Location = new System.Drawing.Point(108, 132);
            this.textNewAlias.MaxLength = 64;
            this.textNewAlias.Name = "textNewAlias";
            this.textNewAlias.ReadOnly = true;
            this.textNewAlias.Size = new System.Drawing.Size(165, 20);
            this.textNewAlias.TabIndex = 97;
            // 
            // labelNewAlias
            // 
            this.labelNewAlias.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewAlias.AutoSize = true;
            this.labelNewAlias.Location = new System.Drawing.Point(70, 135);
            this.labelNewAlias.Name = "labelNewAlias";
            this.labelNewAlias.Size = new System.Drawing.Size(32, 13);
            this.labelNewAlias.TabIndex = 96;
            this.labelNewAlias.Text = "Alias:";
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.Enabled = false;
            this.buttonSave.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.diskette_32;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSave.Location = new System.Drawing.Point(669, 143);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(84, 35);
            this.buttonSave.TabIndex = 87;
            this.buttonSave.Text = "&Save    ";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRefresh.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.refresh_24;
            this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonRefresh.Location = new System.Drawing.Point(579, 143);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(84, 35);
            this.buttonRefresh.TabIndex = 86;
            this.buttonRefresh.Text = "&Refresh   ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
            // 
            // comboNewPartition
            // 
            this.comboNewPartition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboNewPartition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboNewPartition.FormattingEnabled = true;
            this.comboNewPartition.Location = new System.Drawing.Point(108, 80);
            this.comboNewPartition.Name = "comboNewPartition";
            this.comboNewPartition.Size = new System.Drawing.Size(331, 21);
            this.comboNewPartition.TabIndex = 8;
            this.comboNewPartition.SelectedIndexChanged += new System.EventHandler(this.ComboNewPartition_SelectedIndexChanged);
            // 
            // labelNewPartition
            // 
            this.labelNewPartition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewPartition.AutoSize = true;
            this.labelNewPartition.Location = new System.Drawing.Point(10, 82);
            this.labelNewPartition.Name = "labelNewPartition";
            this.labelNewPartition.Size = new System.Drawing.Size(92, 13);
            this.labelNewPartition.TabIndex = 7;
            this.labelNewPartition.Text = "Create in partition:";
            // 
            // textNewDisplayName
            // 
            this.textNewDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textNewDisplayName.Location = new System.Drawing.Point(108, 158);
            this.textNewDisplayName.MaxLength = 64;
            this.textNewDisplayName.Name = "textNewDisplayName";
            this.textNewDisplayName.ReadOnly = true;
            this.textNewDisplayName.Size = new System.Drawing.Size(331, 20);
            this.textNewDisplayName.TabIndex = 6;
            // 
            // textNewExtension
            // 
            this.textNewExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textNewExtension.Location = new System.Drawing.Point(108, 107);
            this.textNewExtension.MaxLength = 20;
            this.textNewExtension.Name = "textNewExtension";
            this.textNewExtension.ReadOnly = true;
            this.textNewExtension.Size = new System.Drawing.Size(165, 20);
            this.textNewExtension.TabIndex = 5;
            // 
            // labelNewDisplayName
            // 
            this.labelNewDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewDisplayName.AutoSize = true;
            this.labelNewDisplayName.Location = new System.Drawing.Point(27, 161);
            this.labelNewDisplayName.Name = "labelNewDisplayName";
            this.labelNewDisplayName.Size = new System.Drawing.Size(75, 13);
            this.labelNewDisplayName.TabIndex = 4;
            this.labelNewDisplayName.Text = "Display Name:";
            // 
            // labelNewExtension
            // 
            this.labelNewExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewExtension.AutoSize = true;
            this.labelNewExtension.Location = new System.Drawing.Point(46, 110);
            this.labelNewExtension.Name = "labelNewExtension";
            this.labelNewExtension.Size = new System.Drawing.Size(56, 13);
            this.labelNewExtension.TabIndex = 3;
            this.labelNewExtension.Text = "Extension:";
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
            this.dataGridView.Size = new System.Drawing.Size(759, 179);
            this.dataGridView.TabIndex = 88;
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.DataGridView_RowValidating);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            // 
            // FormConflictResolutionSubscribersHotMode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(783, 546);
            this.Controls.Add(this.grpUpdateBox);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormConflictResolutionSubscribersHotMode";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormConflictResolutionSubscribersHotMode_Load);
            this.Shown += new System.EventHandler(this.FormConflictResolutionSubscribersHotMode_Shown);
            this.VisibleChanged += new System.EventHandler(this.FormConflictResolutionSubscribersHotMode_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.grpUpdateBox, 0);
            this.grpUpdateBox.ResumeLayout(false);
            this.grpUpdateBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpUpdateBox;
        private System.Windows.Forms.TextBox textNewAlias;
        private System.Windows.Forms.Label labelNewAlias;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.ComboBox comboNewPartition;
        private System.Windows.Forms.Label labelNewPartition;
        private System.Windows.Forms.TextBox textNewDisplayName;
        private System.Windows.Forms.TextBox textNewExtension;
        private System.Windows.Forms.Label labelNewDisplayName;
        private System.Windows.Forms.Label labelNewExtension;
        private CustomDataGridView dataGridView;
        private Label labelPartitionSelectionDescription;

    }
}
