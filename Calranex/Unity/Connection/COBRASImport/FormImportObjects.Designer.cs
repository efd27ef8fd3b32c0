namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FormImportObjects
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkIncludeVoiceMessages = new System.Windows.Forms.CheckBox();
            this.chkAllowDuplicateMessages = new System.Windows.Forms.CheckBox();
            this.chkRestoreONLYMessagesForExistingUsers = new System.Windows.Forms.CheckBox();
            this.chkIncludeSecureMessages = new System.Windows.Forms.CheckBox();
            this.buttonCancelImport = new System.Windows.Forms.Button();
            this.buttonStartImport = new System.Windows.Forms.Button();
            this.groupBoxProgressDetails = new System.Windows.Forms.GroupBox();
            this.txtLogOutput = new System.Windows.Forms.RichTextBox();
            this.lblCurrentObject = new System.Windows.Forms.Label();
            this.lblCurrentStage = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonOptions = new System.Windows.Forms.Button();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuDebugMode = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPriority = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPriorityHigh = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPriorityMedium = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPriorityLow = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSaveSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.timerLargeDbOperations = new System.Windows.Forms.Timer(this.components);
            this.groupBoxProgressDetails.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkIncludeVoiceMessages
            // 
            this.chkIncludeVoiceMessages.AutoSize = true;
            this.chkIncludeVoiceMessages.Enabled = false;
            this.chkIncludeVoiceMessages.Location = new System.Drawing.Point(17, 120);
            this.chkIncludeVoiceMessages.Name = "chkIncludeVoiceMessages";
            this.chkIncludeVoiceMessages.Size = new System.Drawing.Size(256, 17);
            this.chkIncludeVoiceMessages.TabIndex = 13;
            this.chkIncludeVoiceMessages.Text = "Restore voice messages for selected subscribers";
            this.chkIncludeVoiceMessages.UseVisualStyleBackColor = true;
            this.chkIncludeVoiceMessages.CheckedChanged += new System.EventHandler(this.ChkIncludeVoiceMessages_CheckedChanged);
            // 
            // chkAllowDuplicateMessages
            // 
            this.chkAllowDuplicateMessages.AutoSize = true;
            this.chkAllowDuplicateMessages.Enabled = false;
            this.chkAllowDuplicateMessages.Location = new System.Drawing.Point(39, 143);
            this.chkAllowDuplicateMessages.Name = "chkAllowDuplicateMessages";
            this.chkAllowDuplicateMessages.Size = new System.Drawing.Size(472, 17);
            this.chkAllowDuplicateMessages.TabIndex = 14;
            this.chkAllowDuplicateMessages.Text = "Allow duplicate messages to be restored for users (for restores to Connection 8.6 and later only)";
            this.chkAllowDuplicateMessages.UseVisualStyleBackColor = true;
            // 
            // chkRestoreONLYMessagesForExistingUsers
            // 
            this.chkRestoreONLYMessagesForExistingUsers.AutoSize = true;
            this.chkRestoreONLYMessagesForExistingUsers.Location = new System.Drawing.Point(17, 189);
            this.chkRestoreONLYMessagesForExistingUsers.Name = "chkRestoreONLYMessagesForExistingUsers";
            this.chkRestoreONLYMessagesForExistingUsers.Size = new System.Drawing.Size(456, 17);
            this.chkRestoreONLYMessagesForExistingUsers.TabIndex = 15;
            this.chkRestoreONLYMessagesForExistingUsers.Text = "For existing users ONLY restore messages - do not update other properties for existing users";
            this.chkRestoreONLYMessagesForExistingUsers.UseVisualStyleBackColor = true;
            // 
            // chkIncludeSecureMessages
            // 
            this.chkIncludeSecureMessages.AutoSize = true;
            this.chkIncludeSecureMessages.Enabled = false;
            this.chkIncludeSecureMessages.Location = new System.Drawing.Point(39, 166);
            this.chkIncludeSecureMessages.Name = "chkIncludeSecureMessages";
            this.chkIncludeSecureMessages.Size = new System.Drawing.Size(186, 17);
            this.chkIncludeSecureMessages.TabIndex = 16;
            this.chkIncludeSecureMessages.Text = "Restore messages marked secure";
            this.chkIncludeSecureMessages.UseVisualStyleBackColor = true;
            this.chkIncludeSecureMessages.CheckedChanged += new System.EventHandler(this.ChkIncludeSecureMessages_CheckedChanged);
            // 
            // buttonCancelImport
            // 
            this.buttonCancelImport.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancelImport.Enabled = false;
            this.buttonCancelImport.Image = Properties.Resources.x_24;
            this.buttonCancelImport.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonCancelImport.Location = new System.Drawing.Point(121, 220);
            this.buttonCancelImport.Name = "buttonCancelImport";
            this.buttonCancelImport.Size = new System.Drawing.Size(100, 30);
            this.buttonCancelImport.TabIndex = 18;
            this.buttonCancelImport.Text = "&Cancel  ";
            this.buttonCancelImport.Click += new System.EventHandler(this.ButtonCancelImport_Click);
            // 
            // buttonStartImport
            // 
            this.buttonStartImport.Image = Properties.Resources.ok_24;
            this.buttonStartImport.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonStartImport.Location = new System.Drawing.Point(15, 220);
            this.buttonStartImport.Name = "buttonStartImport";
            this.buttonStartImport.Size = new System.Drawing.Size(100, 30);
            this.buttonStartImport.TabIndex = 17;
            this.buttonStartImport.Text = "  &Start Import";
            this.buttonStartImport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonStartImport.Click += new System.EventHandler(this.ButtonStartImport_Click);
            // 
            // groupBoxProgressDetails
            // 
            this.groupBoxProgressDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxProgressDetails.Controls.Add(this.txtLogOutput);
            this.groupBoxProgressDetails.Controls.Add(this.lblCurrentObject);
            this.groupBoxProgressDetails.Controls.Add(this.lblCurrentStage);
            this.groupBoxProgressDetails.Controls.Add(this.label2);
            this.groupBoxProgressDetails.Controls.Add(this.label1);
            this.groupBoxProgressDetails.Location = new System.Drawing.Point(12, 256);
            this.groupBoxProgressDetails.Name = "groupBoxProgressDetails";
            this.groupBoxProgressDetails.Size = new System.Drawing.Size(797, 229);
            this.groupBoxProgressDetails.TabIndex = 19;
            this.groupBoxProgressDetails.TabStop = false;
            this.groupBoxProgressDetails.Text = "Progress";
            // 
            // txtLogOutput
            // 
            this.txtLogOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLogOutput.DetectUrls = false;
            this.txtLogOutput.Location = new System.Drawing.Point(6, 58);
            this.txtLogOutput.Name = "txtLogOutput";
            this.txtLogOutput.ReadOnly = true;
            this.txtLogOutput.Size = new System.Drawing.Size(785, 165);
            this.txtLogOutput.TabIndex = 4;
            this.txtLogOutput.Text = "";
            // 
            // lblCurrentObject
            // 
            this.lblCurrentObject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCurrentObject.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentObject.ForeColor = System.Drawing.Color.Blue;
            this.lblCurrentObject.Location = new System.Drawing.Point(89, 42);
            this.lblCurrentObject.Name = "lblCurrentObject";
            this.lblCurrentObject.Size = new System.Drawing.Size(702, 13);
            this.lblCurrentObject.TabIndex = 3;
            // 
            // lblCurrentStage
            // 
            this.lblCurrentStage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCurrentStage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentStage.ForeColor = System.Drawing.Color.Blue;
            this.lblCurrentStage.Location = new System.Drawing.Point(89, 22);
            this.lblCurrentStage.Name = "lblCurrentStage";
            this.lblCurrentStage.Size = new System.Drawing.Size(702, 13);
            this.lblCurrentStage.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Current object:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Import stage:";
            // 
            // buttonOptions
            // 
            this.buttonOptions.Image = Properties.Resources.gear_24;
            this.buttonOptions.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonOptions.Location = new System.Drawing.Point(227, 220);
            this.buttonOptions.Name = "buttonOptions";
            this.buttonOptions.Size = new System.Drawing.Size(101, 30);
            this.buttonOptions.TabIndex = 20;
            this.buttonOptions.Text = "&Options   ";
            this.buttonOptions.UseVisualStyleBackColor = true;
            this.buttonOptions.Click += new System.EventHandler(this.ButtonOptions_Click);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDebugMode,
            this.menuPriority,
            this.mnuSaveSettings});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.ShowCheckMargin = true;
            this.contextMenuStrip.ShowImageMargin = false;
            this.contextMenuStrip.Size = new System.Drawing.Size(167, 70);
            // 
            // menuDebugMode
            // 
            this.menuDebugMode.CheckOnClick = true;
            this.menuDebugMode.Name = "menuDebugMode";
            this.menuDebugMode.Size = new System.Drawing.Size(166, 22);
            this.menuDebugMode.Text = "Debug Mode";
            // 
            // menuPriority
            // 
            this.menuPriority.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuPriorityHigh,
            this.menuPriorityMedium,
            this.menuPriorityLow});
            this.menuPriority.Name = "menuPriority";
            this.menuPriority.Size = new System.Drawing.Size(166, 22);
            this.menuPriority.Text = "Execution Priority";
            // 
            // menuPriorityHigh
            // 
            this.menuPriorityHigh.Checked = true;
            this.menuPriorityHigh.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuPriorityHigh.Name = "menuPriorityHigh";
            this.menuPriorityHigh.Size = new System.Drawing.Size(314, 22);
            this.menuPriorityHigh.Text = "High (runs faster, may impact Connection)";
            this.menuPriorityHigh.Click += new System.EventHandler(this.MenuPriorityHigh_Click);
            // 
            // menuPriorityMedium
            // 
            this.menuPriorityMedium.Name = "menuPriorityMedium";
            this.menuPriorityMedium.Size = new System.Drawing.Size(314, 22);
            this.menuPriorityMedium.Text = "Medium";
            this.menuPriorityMedium.Click += new System.EventHandler(this.MenuPriorityMedium_Click);
            // 
            // menuPriorityLow
            // 
            this.menuPriorityLow.Name = "menuPriorityLow";
            this.menuPriorityLow.Size = new System.Drawing.Size(314, 22);
            this.menuPriorityLow.Text = "Low (runs slower, less impact on Connection)";
            this.menuPriorityLow.Click += new System.EventHandler(this.MenuPriorityLow_Click);
            // 
            // mnuSaveSettings
            // 
            this.mnuSaveSettings.Name = "mnuSaveSettings";
            this.mnuSaveSettings.Size = new System.Drawing.Size(166, 22);
            this.mnuSaveSettings.Text = "Save Settings";
            this.mnuSaveSettings.Click += new System.EventHandler(this.MenuSaveSettings_Click);
            // 
            // timerLargeDbOperations
            // 
            this.timerLargeDbOperations.Interval = 420000;
            this.timerLargeDbOperations.Tick += new System.EventHandler(this.TimerLargeDbOperations_Tick);
            // 
            // FormImportObjects
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(816, 548);
            this.Controls.Add(this.buttonOptions);
            this.Controls.Add(this.groupBoxProgressDetails);
            this.Controls.Add(this.buttonCancelImport);
            this.Controls.Add(this.buttonStartImport);
            this.Controls.Add(this.chkIncludeVoiceMessages);
            this.Controls.Add(this.chkAllowDuplicateMessages);
            this.Controls.Add(this.chkIncludeSecureMessages);
            this.Controls.Add(this.chkRestoreONLYMessagesForExistingUsers);
            this.Name = "FormImportObjects";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormImportObjects_Load);
            this.VisibleChanged += new System.EventHandler(this.FormImportObjects_VisibleChanged);
            this.Controls.SetChildIndex(this.chkRestoreONLYMessagesForExistingUsers, 0);
            this.Controls.SetChildIndex(this.chkIncludeSecureMessages, 0);
            this.Controls.SetChildIndex(this.chkAllowDuplicateMessages, 0);
            this.Controls.SetChildIndex(this.chkIncludeVoiceMessages, 0);
            this.Controls.SetChildIndex(this.buttonStartImport, 0);
            this.Controls.SetChildIndex(this.buttonCancelImport, 0);
            this.Controls.SetChildIndex(this.groupBoxProgressDetails, 0);
            this.Controls.SetChildIndex(this.buttonOptions, 0);
            this.groupBoxProgressDetails.ResumeLayout(false);
            this.groupBoxProgressDetails.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox chkIncludeVoiceMessages;
        private System.Windows.Forms.CheckBox chkAllowDuplicateMessages;
        private System.Windows.Forms.CheckBox chkRestoreONLYMessagesForExistingUsers;
        private System.Windows.Forms.CheckBox chkIncludeSecureMessages;
        internal System.Windows.Forms.Button buttonCancelImport;
        internal System.Windows.Forms.Button buttonStartImport;
        private System.Windows.Forms.GroupBox groupBoxProgressDetails;
        private System.Windows.Forms.Label lblCurrentObject;
        private System.Windows.Forms.Label lblCurrentStage;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        internal System.Windows.Forms.Button buttonOptions;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem menuDebugMode;
        private System.Windows.Forms.ToolStripMenuItem menuPriority;
        private System.Windows.Forms.ToolStripMenuItem menuPriorityHigh;
        private System.Windows.Forms.ToolStripMenuItem menuPriorityMedium;
        private System.Windows.Forms.ToolStripMenuItem menuPriorityLow;
        private System.Windows.Forms.ToolStripMenuItem mnuSaveSettings;
        private System.Windows.Forms.Timer timerLargeDbOperations;
        internal System.Windows.Forms.RichTextBox txtLogOutput;
    }
}
