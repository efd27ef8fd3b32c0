namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FormConflictResolutionUsersWithoutMailboxes : Calranex.Unity.Connection.COBRASImport.FrmWizardPageBase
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

        //Forms allow the creator class to dispose of the default instance, but we
        //want to create new instances of this form on the fly.  You can simply
        //assign Nothing to the default instance.


        private static FormConflictResolutionUsersWithoutMailboxes _defaultInstance;
        public static FormConflictResolutionUsersWithoutMailboxes Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormConflictResolutionUsersWithoutMailboxes();
                    _defaultInstance.FormClosed += new System.Windows.Forms.FormClosedEventHandler(DefaultInstance_FormClosed);
                }
                return _defaultInstance;
            }
        }

        static void DefaultInstance_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.grpUpdateBox = new System.Windows.Forms.GroupBox();
            this.textOverwriteAlias = new System.Windows.Forms.TextBox();
            this.labelOverwriteAlias = new System.Windows.Forms.Label();
            this.textNewAlias = new System.Windows.Forms.TextBox();
            this.labelNewAlias = new System.Windows.Forms.Label();
            this.buttonSelectItemToOverwrite = new System.Windows.Forms.Button();
            this.textOverwriteDisplayName = new System.Windows.Forms.TextBox();
            this.labelOverwriteDisplayName = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.textNewDisplayName = new System.Windows.Forms.TextBox();
            this.labelNewDisplayName = new System.Windows.Forms.Label();
            this.radioStateOverwriteExisting = new System.Windows.Forms.RadioButton();
            this.radioStateCreateNew = new System.Windows.Forms.RadioButton();
            this.radioStateInConflict = new System.Windows.Forms.RadioButton();
            this.dataGridView = new Calranex.Unity.Connection.COBRASImport.CustomDataGridView();
            this.grpUpdateBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // grpUpdateBox
            // 
            this.grpUpdateBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.grpUpdateBox.Controls.Add(this.textOverwriteAlias);
            this.grpUpdateBox.Controls.Add(this.labelOverwriteAlias);
            this.grpUpdateBox.Controls.Add(this.textNewAlias);
            this.grpUpdateBox.Controls.Add(this.labelNewAlias);
            this.grpUpdateBox.Controls.Add(this.buttonSelectItemToOverwrite);
            this.grpUpdateBox.Controls.Add(this.textOverwriteDisplayName);
            this.grpUpdateBox.Controls.Add(this.labelOverwriteDisplayName);
            this.grpUpdateBox.Controls.Add(this.buttonSave);
            this.grpUpdateBox.Controls.Add(this.buttonRefresh);
            this.grpUpdateBox.Controls.Add(this.textNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.labelNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.radioStateOverwriteExisting);
            this.grpUpdateBox.Controls.Add(this.radioStateCreateNew);
            this.grpUpdateBox.Controls.Add(this.radioStateInConflict);
            this.grpUpdateBox.Location = new System.Drawing.Point(12, 360);
            this.grpUpdateBox.Name = "grpUpdateBox";
            this.grpUpdateBox.Size = new System.Drawing.Size(750, 144);
            this.grpUpdateBox.TabIndex = 87;
            this.grpUpdateBox.TabStop = false;
            this.grpUpdateBox.Text = "Update";
            // 
            // textOverwriteAlias
            // 
            this.textOverwriteAlias.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textOverwriteAlias.Location = new System.Drawing.Point(114, 111);
            this.textOverwriteAlias.MaxLength = 64;
            this.textOverwriteAlias.Name = "textOverwriteAlias";
            this.textOverwriteAlias.ReadOnly = true;
            this.textOverwriteAlias.Size = new System.Drawing.Size(122, 20);
            this.textOverwriteAlias.TabIndex = 99;
            // 
            // labelOverwriteAlias
            // 
            this.labelOverwriteAlias.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelOverwriteAlias.AutoSize = true;
            this.labelOverwriteAlias.Location = new System.Drawing.Point(76, 114);
            this.labelOverwriteAlias.Name = "labelOverwriteAlias";
            this.labelOverwriteAlias.Size = new System.Drawing.Size(32, 13);
            this.labelOverwriteAlias.TabIndex = 98;
            this.labelOverwriteAlias.Text = "Alias:";
            // 
            // textNewAlias
            // 
            this.textNewAlias.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textNewAlias.Location = new System.Drawing.Point(114, 58);
            this.textNewAlias.MaxLength = 64;
            this.textNewAlias.Name = "textNewAlias";
            this.textNewAlias.Size = new System.Drawing.Size(139, 20);
            this.textNewAlias.TabIndex = 97;
            this.textNewAlias.TextChanged += new System.EventHandler(this.TextNewAlias_TextChanged);
            // 
            // labelNewAlias
            // 
            this.labelNewAlias.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewAlias.AutoSize = true;
            this.labelNewAlias.Location = new System.Drawing.Point(76, 61);
            this.labelNewAlias.Name = "labelNewAlias";
            this.labelNewAlias.Size = new System.Drawing.Size(32, 13);
            this.labelNewAlias.TabIndex = 96;
            this.labelNewAlias.Text = "Alias:";
            // 
            // buttonSelectItemToOverwrite
            // 
            this.buttonSelectItemToOverwrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectItemToOverwrite.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.binoculars_32;
            this.buttonSelectItemToOverwrite.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSelectItemToOverwrite.Location = new System.Drawing.Point(660, 103);
            this.buttonSelectItemToOverwrite.Name = "buttonSelectItemToOverwrite";
            this.buttonSelectItemToOverwrite.Size = new System.Drawing.Size(84, 35);
            this.buttonSelectItemToOverwrite.TabIndex = 94;
            this.buttonSelectItemToOverwrite.Text = "Select      ";
            this.buttonSelectItemToOverwrite.UseVisualStyleBackColor = true;
            this.buttonSelectItemToOverwrite.Click += new System.EventHandler(this.ButtonSelectItemToOverwrite_Click);
            // 
            // textOverwriteDisplayName
            // 
            this.textOverwriteDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textOverwriteDisplayName.Location = new System.Drawing.Point(323, 111);
            this.textOverwriteDisplayName.Name = "textOverwriteDisplayName";
            this.textOverwriteDisplayName.ReadOnly = true;
            this.textOverwriteDisplayName.Size = new System.Drawing.Size(331, 20);
            this.textOverwriteDisplayName.TabIndex = 91;
            this.textOverwriteDisplayName.TabStop = false;
            // 
            // labelOverwriteDisplayName
            // 
            this.labelOverwriteDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelOverwriteDisplayName.AutoSize = true;
            this.labelOverwriteDisplayName.Location = new System.Drawing.Point(242, 114);
            this.labelOverwriteDisplayName.Name = "labelOverwriteDisplayName";
            this.labelOverwriteDisplayName.Size = new System.Drawing.Size(75, 13);
            this.labelOverwriteDisplayName.TabIndex = 89;
            this.labelOverwriteDisplayName.Text = "Display Name:";
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.Enabled = false;
            this.buttonSave.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.diskette_32;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSave.Location = new System.Drawing.Point(660, 12);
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
            this.buttonRefresh.Location = new System.Drawing.Point(570, 12);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(84, 35);
            this.buttonRefresh.TabIndex = 86;
            this.buttonRefresh.Text = "&Refresh   ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
            // 
            // textNewDisplayName
            // 
            this.textNewDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textNewDisplayName.Location = new System.Drawing.Point(340, 57);
            this.textNewDisplayName.MaxLength = 64;
            this.textNewDisplayName.Name = "textNewDisplayName";
            this.textNewDisplayName.Size = new System.Drawing.Size(360, 20);
            this.textNewDisplayName.TabIndex = 6;
            this.textNewDisplayName.TextChanged += new System.EventHandler(this.TextNewDisplayName_TextChanged);
            // 
            // labelNewDisplayName
            // 
            this.labelNewDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewDisplayName.AutoSize = true;
            this.labelNewDisplayName.Location = new System.Drawing.Point(259, 61);
            this.labelNewDisplayName.Name = "labelNewDisplayName";
            this.labelNewDisplayName.Size = new System.Drawing.Size(75, 13);
            this.labelNewDisplayName.TabIndex = 4;
            this.labelNewDisplayName.Text = "Display Name:";
            // 
            // radioStateOverwriteExisting
            // 
            this.radioStateOverwriteExisting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioStateOverwriteExisting.AutoSize = true;
            this.radioStateOverwriteExisting.Location = new System.Drawing.Point(6, 84);
            this.radioStateOverwriteExisting.Name = "radioStateOverwriteExisting";
            this.radioStateOverwriteExisting.Size = new System.Drawing.Size(264, 17);
            this.radioStateOverwriteExisting.TabIndex = 2;
            this.radioStateOverwriteExisting.TabStop = true;
            this.radioStateOverwriteExisting.Text = "Overwrite an existing user on the voice mail system";
            this.radioStateOverwriteExisting.UseVisualStyleBackColor = true;
            this.radioStateOverwriteExisting.CheckedChanged += new System.EventHandler(this.RadioStateOverwriteExisting_CheckedChanged);
            // 
            // radioStateCreateNew
            // 
            this.radioStateCreateNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioStateCreateNew.AutoSize = true;
            this.radioStateCreateNew.Location = new System.Drawing.Point(6, 35);
            this.radioStateCreateNew.Name = "radioStateCreateNew";
            this.radioStateCreateNew.Size = new System.Drawing.Size(125, 17);
            this.radioStateCreateNew.TabIndex = 1;
            this.radioStateCreateNew.TabStop = true;
            this.radioStateCreateNew.Text = "Create as a new user";
            this.radioStateCreateNew.UseVisualStyleBackColor = true;
            this.radioStateCreateNew.CheckedChanged += new System.EventHandler(this.RadioStateCreateNew_CheckedChanged);
            // 
            // radioStateInConflict
            // 
            this.radioStateInConflict.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioStateInConflict.AutoSize = true;
            this.radioStateInConflict.Enabled = false;
            this.radioStateInConflict.Location = new System.Drawing.Point(6, 12);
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
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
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
            this.dataGridView.Size = new System.Drawing.Size(750, 235);
            this.dataGridView.TabIndex = 86;
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.DataGridView_RowValidating);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            // 
            // FormConflictResolutionUsersWithoutMailboxes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(774, 562);
            this.Controls.Add(this.grpUpdateBox);
            this.Controls.Add(dataGridView);
            this.Name = "FormConflictResolutionUsersWithoutMailboxes";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormConflictResolutionUsersWithoutMailboxes_Load);
            this.Shown += new System.EventHandler(this.FormConflictResolutionUsersWithoutMailboxes_Shown);
            this.VisibleChanged += new System.EventHandler(this.FormConflictResolutionUsersWithoutMailboxes_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.grpUpdateBox, 0);
            this.grpUpdateBox.ResumeLayout(false);
            this.grpUpdateBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox grpUpdateBox;
        private System.Windows.Forms.Button buttonSelectItemToOverwrite;
        private System.Windows.Forms.TextBox textOverwriteDisplayName;
        private System.Windows.Forms.Label labelOverwriteDisplayName;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.TextBox textNewDisplayName;
        private System.Windows.Forms.Label labelNewDisplayName;
        private System.Windows.Forms.RadioButton radioStateOverwriteExisting;
        private System.Windows.Forms.RadioButton radioStateCreateNew;
        private System.Windows.Forms.RadioButton radioStateInConflict;
        private CustomDataGridView dataGridView;
        private System.Windows.Forms.TextBox textNewAlias;
        private System.Windows.Forms.Label labelNewAlias;
        private System.Windows.Forms.TextBox textOverwriteAlias;
        private System.Windows.Forms.Label labelOverwriteAlias;
    }
}
