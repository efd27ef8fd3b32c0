namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FormConflictResolutionDirectoryHandlers
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.grpUpdateBox = new System.Windows.Forms.GroupBox();
            this.textOverwritePartition = new System.Windows.Forms.TextBox();
            this.buttonSelectItemToOverwrite = new System.Windows.Forms.Button();
            this.labelOverwritePartition = new System.Windows.Forms.Label();
            this.textOverwriteDisplayName = new System.Windows.Forms.TextBox();
            this.textOverwriteExtension = new System.Windows.Forms.TextBox();
            this.labelOverwriteDisplayName = new System.Windows.Forms.Label();
            this.labelOverwriteExtension = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.comboNewPartition = new System.Windows.Forms.ComboBox();
            this.labelNewPartition = new System.Windows.Forms.Label();
            this.textNewDisplayName = new System.Windows.Forms.TextBox();
            this.textNewExtension = new System.Windows.Forms.TextBox();
            this.labelNewDisplayName = new System.Windows.Forms.Label();
            this.labelNewExtension = new System.Windows.Forms.Label();
            this.radioStateOverwriteExisting = new System.Windows.Forms.RadioButton();
            this.radioStateCreateNew = new System.Windows.Forms.RadioButton();
            this.radioStateInConflict = new System.Windows.Forms.RadioButton();
            this.dataGridView = new CustomDataGridView();
            this.grpUpdateBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // grpUpdateBox
            // 
            this.grpUpdateBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpUpdateBox.Controls.Add(this.textOverwritePartition);
            this.grpUpdateBox.Controls.Add(this.buttonSelectItemToOverwrite);
            this.grpUpdateBox.Controls.Add(this.labelOverwritePartition);
            this.grpUpdateBox.Controls.Add(this.textOverwriteDisplayName);
            this.grpUpdateBox.Controls.Add(this.textOverwriteExtension);
            this.grpUpdateBox.Controls.Add(this.labelOverwriteDisplayName);
            this.grpUpdateBox.Controls.Add(this.labelOverwriteExtension);
            this.grpUpdateBox.Controls.Add(this.buttonSave);
            this.grpUpdateBox.Controls.Add(this.buttonRefresh);
            this.grpUpdateBox.Controls.Add(this.comboNewPartition);
            this.grpUpdateBox.Controls.Add(this.labelNewPartition);
            this.grpUpdateBox.Controls.Add(this.textNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.textNewExtension);
            this.grpUpdateBox.Controls.Add(this.labelNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.labelNewExtension);
            this.grpUpdateBox.Controls.Add(this.radioStateOverwriteExisting);
            this.grpUpdateBox.Controls.Add(this.radioStateCreateNew);
            this.grpUpdateBox.Controls.Add(this.radioStateInConflict);
            this.grpUpdateBox.Location = new System.Drawing.Point(12, 328);
            this.grpUpdateBox.Name = "grpUpdateBox";
            this.grpUpdateBox.Size = new System.Drawing.Size(806, 198);
            this.grpUpdateBox.TabIndex = 87;
            this.grpUpdateBox.TabStop = false;
            this.grpUpdateBox.Text = "Update";
            // 
            // textOverwritePartition
            // 
            this.textOverwritePartition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textOverwritePartition.Location = new System.Drawing.Point(323, 144);
            this.textOverwritePartition.Name = "textOverwritePartition";
            this.textOverwritePartition.ReadOnly = true;
            this.textOverwritePartition.Size = new System.Drawing.Size(387, 20);
            this.textOverwritePartition.TabIndex = 95;
            this.textOverwritePartition.TabStop = false;
            // 
            // buttonSelectItemToOverwrite
            // 
            this.buttonSelectItemToOverwrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectItemToOverwrite.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.binoculars_32;
            this.buttonSelectItemToOverwrite.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSelectItemToOverwrite.Location = new System.Drawing.Point(716, 147);
            this.buttonSelectItemToOverwrite.Name = "buttonSelectItemToOverwrite";
            this.buttonSelectItemToOverwrite.Size = new System.Drawing.Size(84, 35);
            this.buttonSelectItemToOverwrite.TabIndex = 94;
            this.buttonSelectItemToOverwrite.Text = "Select      ";
            this.buttonSelectItemToOverwrite.UseVisualStyleBackColor = true;
            this.buttonSelectItemToOverwrite.Click += new System.EventHandler(this.ButtonSelectItemToOverwrite_Click);
            // 
            // labelOverwritePartition
            // 
            this.labelOverwritePartition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelOverwritePartition.AutoSize = true;
            this.labelOverwritePartition.Location = new System.Drawing.Point(259, 147);
            this.labelOverwritePartition.Name = "labelOverwritePartition";
            this.labelOverwritePartition.Size = new System.Drawing.Size(58, 13);
            this.labelOverwritePartition.TabIndex = 92;
            this.labelOverwritePartition.Text = "in partition:";
            // 
            // textOverwriteDisplayName
            // 
            this.textOverwriteDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textOverwriteDisplayName.Location = new System.Drawing.Point(131, 171);
            this.textOverwriteDisplayName.Name = "textOverwriteDisplayName";
            this.textOverwriteDisplayName.ReadOnly = true;
            this.textOverwriteDisplayName.Size = new System.Drawing.Size(579, 20);
            this.textOverwriteDisplayName.TabIndex = 91;
            this.textOverwriteDisplayName.TabStop = false;
            // 
            // textOverwriteExtension
            // 
            this.textOverwriteExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textOverwriteExtension.Location = new System.Drawing.Point(131, 144);
            this.textOverwriteExtension.Name = "textOverwriteExtension";
            this.textOverwriteExtension.ReadOnly = true;
            this.textOverwriteExtension.Size = new System.Drawing.Size(122, 20);
            this.textOverwriteExtension.TabIndex = 90;
            this.textOverwriteExtension.TabStop = false;
            // 
            // labelOverwriteDisplayName
            // 
            this.labelOverwriteDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelOverwriteDisplayName.AutoSize = true;
            this.labelOverwriteDisplayName.Location = new System.Drawing.Point(50, 174);
            this.labelOverwriteDisplayName.Name = "labelOverwriteDisplayName";
            this.labelOverwriteDisplayName.Size = new System.Drawing.Size(75, 13);
            this.labelOverwriteDisplayName.TabIndex = 89;
            this.labelOverwriteDisplayName.Text = "Display Name:";
            // 
            // labelOverwriteExtension
            // 
            this.labelOverwriteExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelOverwriteExtension.AutoSize = true;
            this.labelOverwriteExtension.Location = new System.Drawing.Point(69, 147);
            this.labelOverwriteExtension.Name = "labelOverwriteExtension";
            this.labelOverwriteExtension.Size = new System.Drawing.Size(56, 13);
            this.labelOverwriteExtension.TabIndex = 88;
            this.labelOverwriteExtension.Text = "Extension:";
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.Enabled = false;
            this.buttonSave.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.diskette_32;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSave.Location = new System.Drawing.Point(716, 12);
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
            this.buttonRefresh.Location = new System.Drawing.Point(626, 12);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(84, 35);
            this.buttonRefresh.TabIndex = 86;
            this.buttonRefresh.Text = "&Refresh   ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
            // 
            // comboNewPartition
            // 
            this.comboNewPartition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboNewPartition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboNewPartition.FormattingEnabled = true;
            this.comboNewPartition.Location = new System.Drawing.Point(323, 68);
            this.comboNewPartition.Name = "comboNewPartition";
            this.comboNewPartition.Size = new System.Drawing.Size(387, 21);
            this.comboNewPartition.TabIndex = 8;
            this.comboNewPartition.SelectedIndexChanged += new System.EventHandler(this.ComboNewPartition_SelectedIndexChanged);
            // 
            // labelNewPartition
            // 
            this.labelNewPartition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewPartition.AutoSize = true;
            this.labelNewPartition.Location = new System.Drawing.Point(259, 71);
            this.labelNewPartition.Name = "labelNewPartition";
            this.labelNewPartition.Size = new System.Drawing.Size(58, 13);
            this.labelNewPartition.TabIndex = 7;
            this.labelNewPartition.Text = "in partition:";
            // 
            // textNewDisplayName
            // 
            this.textNewDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textNewDisplayName.Location = new System.Drawing.Point(131, 95);
            this.textNewDisplayName.MaxLength = 64;
            this.textNewDisplayName.Name = "textNewDisplayName";
            this.textNewDisplayName.Size = new System.Drawing.Size(579, 20);
            this.textNewDisplayName.TabIndex = 6;
            this.textNewDisplayName.TextChanged += new System.EventHandler(this.TextNewDisplayName_TextChanged);
            // 
            // textNewExtension
            // 
            this.textNewExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textNewExtension.Location = new System.Drawing.Point(131, 68);
            this.textNewExtension.MaxLength = 20;
            this.textNewExtension.Name = "textNewExtension";
            this.textNewExtension.Size = new System.Drawing.Size(122, 20);
            this.textNewExtension.TabIndex = 5;
            this.textNewExtension.TextChanged += new System.EventHandler(this.TextNewExtension_TextChanged);
            // 
            // labelNewDisplayName
            // 
            this.labelNewDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewDisplayName.AutoSize = true;
            this.labelNewDisplayName.Location = new System.Drawing.Point(50, 98);
            this.labelNewDisplayName.Name = "labelNewDisplayName";
            this.labelNewDisplayName.Size = new System.Drawing.Size(75, 13);
            this.labelNewDisplayName.TabIndex = 4;
            this.labelNewDisplayName.Text = "Display Name:";
            // 
            // labelNewExtension
            // 
            this.labelNewExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewExtension.AutoSize = true;
            this.labelNewExtension.Location = new System.Drawing.Point(69, 71);
            this.labelNewExtension.Name = "labelNewExtension";
            this.labelNewExtension.Size = new System.Drawing.Size(56, 13);
            this.labelNewExtension.TabIndex = 3;
            this.labelNewExtension.Text = "Extension:";
            // 
            // radioStateOverwriteExisting
            // 
            this.radioStateOverwriteExisting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioStateOverwriteExisting.AutoSize = true;
            this.radioStateOverwriteExisting.Location = new System.Drawing.Point(6, 121);
            this.radioStateOverwriteExisting.Name = "radioStateOverwriteExisting";
            this.radioStateOverwriteExisting.Size = new System.Drawing.Size(343, 17);
            this.radioStateOverwriteExisting.TabIndex = 2;
            this.radioStateOverwriteExisting.TabStop = true;
            this.radioStateOverwriteExisting.Text = "Overwrite an existing name lookup handler on the voice mail system";
            this.radioStateOverwriteExisting.UseVisualStyleBackColor = true;
            this.radioStateOverwriteExisting.CheckedChanged += new System.EventHandler(this.RadioStateOverwriteExisting_CheckedChanged);
            // 
            // radioStateCreateNew
            // 
            this.radioStateCreateNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioStateCreateNew.AutoSize = true;
            this.radioStateCreateNew.Location = new System.Drawing.Point(6, 44);
            this.radioStateCreateNew.Name = "radioStateCreateNew";
            this.radioStateCreateNew.Size = new System.Drawing.Size(204, 17);
            this.radioStateCreateNew.TabIndex = 1;
            this.radioStateCreateNew.TabStop = true;
            this.radioStateCreateNew.Text = "Create as a new name lookup handler";
            this.radioStateCreateNew.UseVisualStyleBackColor = true;
            this.radioStateCreateNew.CheckedChanged += new System.EventHandler(this.RadioStateCreateNew_CheckedChanged);
            // 
            // radioStateInConflict
            // 
            this.radioStateInConflict.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioStateInConflict.AutoSize = true;
            this.radioStateInConflict.Enabled = false;
            this.radioStateInConflict.Location = new System.Drawing.Point(6, 21);
            this.radioStateInConflict.Name = "radioStateInConflict";
            this.radioStateInConflict.Size = new System.Drawing.Size(195, 17);
            this.radioStateInConflict.TabIndex = 0;
            this.radioStateInConflict.TabStop = true;
            this.radioStateInConflict.Text = "In conflict (must resolve to continue)";
            this.radioStateInConflict.UseVisualStyleBackColor = true;
            this.radioStateInConflict.CheckedChanged += new System.EventHandler(this.RadioStateInConflict_CheckedChanged);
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
            this.dataGridView.Size = new System.Drawing.Size(806, 203);
            this.dataGridView.TabIndex = 86;
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.DataGridView_RowValidating);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            // 
            // FormConflictResolutionDirectoryHandlers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(830, 584);
            this.Controls.Add(this.grpUpdateBox);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormConflictResolutionDirectoryHandlers";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormConflictResolutionDirectoryHandlers_Load);
            this.Shown += new System.EventHandler(this.FormConflictResolutionDirectoryHandlers_Shown);
            this.VisibleChanged += new System.EventHandler(this.FormConflictResolutionDirectoryHandlers_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.grpUpdateBox, 0);
            this.grpUpdateBox.ResumeLayout(false);
            this.grpUpdateBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox grpUpdateBox;
        private System.Windows.Forms.TextBox textOverwritePartition;
        private System.Windows.Forms.Button buttonSelectItemToOverwrite;
        private System.Windows.Forms.Label labelOverwritePartition;
        private System.Windows.Forms.TextBox textOverwriteDisplayName;
        private System.Windows.Forms.TextBox textOverwriteExtension;
        private System.Windows.Forms.Label labelOverwriteDisplayName;
        private System.Windows.Forms.Label labelOverwriteExtension;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.ComboBox comboNewPartition;
        private System.Windows.Forms.Label labelNewPartition;
        private System.Windows.Forms.TextBox textNewDisplayName;
        private System.Windows.Forms.TextBox textNewExtension;
        private System.Windows.Forms.Label labelNewDisplayName;
        private System.Windows.Forms.Label labelNewExtension;
        private System.Windows.Forms.RadioButton radioStateOverwriteExisting;
        private System.Windows.Forms.RadioButton radioStateCreateNew;
        private System.Windows.Forms.RadioButton radioStateInConflict;
        private CustomDataGridView dataGridView;
    }
}
