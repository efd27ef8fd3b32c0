namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FormMain
    {
        private System.Windows.Forms.Label AddCountLabel(string pCaption, string pName, int pLeft, int pTop)
        {
            var caption = new System.Windows.Forms.Label { AutoSize = true, Location = new System.Drawing.Point(pLeft, pTop), Text = pCaption };
            var count = new System.Windows.Forms.Label { AutoSize = true, Location = new System.Drawing.Point(pLeft + 190, pTop), Name = pName };
            this.Controls.Add(caption);
            this.Controls.Add(count);
            return count;
        }

        private void InitializeComponent()
        {
            this.radioBriefcase = new System.Windows.Forms.RadioButton();
            this.radioHotMode = new System.Windows.Forms.RadioButton();
            this.radioTenant = new System.Windows.Forms.RadioButton();
            this.comboTenantMode = new System.Windows.Forms.ComboBox();
            this.textBackupFile = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.labelBackupDetails = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // radioBriefcase
            // 
            this.radioBriefcase.AutoSize = true;
            this.radioBriefcase.Location = new System.Drawing.Point(15, 140);
            this.radioBriefcase.Name = "radioBriefcase";
            this.radioBriefcase.Text = "Restore from a directory backup (Briefcase)";
            this.radioBriefcase.CheckedChanged += new System.EventHandler(this.RadioRestoreMode_CheckedChanged);
            // 
            // radioHotMode
            // 
            this.radioHotMode.AutoSize = true;
            this.radioHotMode.Location = new System.Drawing.Point(15, 164);
            this.radioHotMode.Name = "radioHotMode";
            this.radioHotMode.Text = "Move users from this server to another server (hot mode)";
            this.radioHotMode.CheckedChanged += new System.EventHandler(this.RadioRestoreMode_CheckedChanged);
            // 
            // radioTenant
            // 
            this.radioTenant.AutoSize = true;
            this.radioTenant.Enabled = false;
            this.radioTenant.Location = new System.Drawing.Point(15, 188);
            this.radioTenant.Name = "radioTenant";
            this.radioTenant.Text = "Tenant restore:";
            this.radioTenant.CheckedChanged += new System.EventHandler(this.RadioRestoreMode_CheckedChanged);
            // 
            // comboTenantMode
            // 
            this.comboTenantMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTenantMode.Items.AddRange(new object[] {
                "The backup of a tenant into that tenant on this server",
                "The backup of a tenant onto this server, without tenants",
                "A backup into the tenant it names on this server"});
            this.comboTenantMode.Location = new System.Drawing.Point(160, 186);
            this.comboTenantMode.Name = "comboTenantMode";
            this.comboTenantMode.SelectedIndex = 0;
            this.comboTenantMode.Size = new System.Drawing.Size(415, 21);
            this.comboTenantMode.SelectedIndexChanged += new System.EventHandler(this.ComboTenantMode_SelectedIndexChanged);
            // 
            // textBackupFile
            // 
            this.textBackupFile.Location = new System.Drawing.Point(15, 216);
            this.textBackupFile.Name = "textBackupFile";
            this.textBackupFile.Size = new System.Drawing.Size(560, 20);
            this.textBackupFile.Leave += new System.EventHandler(this.TextBackupFile_Leave);
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(585, 214);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(90, 23);
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.Click += new System.EventHandler(this.ButtonBrowse_Click);
            // 
            // labelBackupDetails
            // 
            this.labelBackupDetails.Location = new System.Drawing.Point(15, 242);
            this.labelBackupDetails.Name = "labelBackupDetails";
            this.labelBackupDetails.Size = new System.Drawing.Size(660, 20);
            this.labelBackupUserCount = this.AddCountLabel("Backed up users:", "labelBackupUserCount", 15, 266);
            this.labelBackupCallHandlerCount = this.AddCountLabel("Backed up call handlers:", "labelBackupCallHandlerCount", 15, 284);
            this.labelTargetServerUserCount = this.AddCountLabel("Target server users:", "labelTargetServerUserCount", 15, 308);
            this.labelTargetServerHandlerCount = this.AddCountLabel("Target server call handlers:", "labelTargetServerHandlerCount", 15, 326);
            this.labelSourceServerUserCount = this.AddCountLabel("Source server users:", "labelSourceServerUserCount", 350, 308);
            this.labelSourceServerHandlerCount = this.AddCountLabel("Source server call handlers:", "labelSourceServerHandlerCount", 350, 326);
            // 
            // FormMain
            // 
            this.ClientSize = new System.Drawing.Size(693, 402);
            this.Controls.Add(this.radioBriefcase);
            this.Controls.Add(this.radioHotMode);
            this.Controls.Add(this.radioTenant);
            this.Controls.Add(this.comboTenantMode);
            this.Controls.Add(this.textBackupFile);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.labelBackupDetails);
            this.Name = "FormMain";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.RadioButton radioBriefcase;
        internal System.Windows.Forms.RadioButton radioHotMode;
        internal System.Windows.Forms.RadioButton radioTenant;
        internal System.Windows.Forms.ComboBox comboTenantMode;
        internal System.Windows.Forms.TextBox textBackupFile;
        private System.Windows.Forms.Button buttonBrowse;
        internal System.Windows.Forms.Label labelBackupDetails;
        internal System.Windows.Forms.Label labelBackupUserCount;
        internal System.Windows.Forms.Label labelBackupCallHandlerCount;
        internal System.Windows.Forms.Label labelTargetServerUserCount;
        internal System.Windows.Forms.Label labelTargetServerHandlerCount;
        internal System.Windows.Forms.Label labelSourceServerUserCount;
        internal System.Windows.Forms.Label labelSourceServerHandlerCount;
    }
}
