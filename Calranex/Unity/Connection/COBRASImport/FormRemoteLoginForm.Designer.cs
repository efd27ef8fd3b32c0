namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FormRemoteLoginForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void AddField(System.Windows.Forms.Label pLabel, string pText, System.Windows.Forms.TextBox pTextBox, string pName, int pTop, bool pPassword)
        {
            pLabel.AutoSize = true;
            pLabel.Location = new System.Drawing.Point(12, pTop + 3);
            pLabel.Text = pText;
            pTextBox.Location = new System.Drawing.Point(170, pTop);
            pTextBox.Name = pName;
            pTextBox.Size = new System.Drawing.Size(260, 20);
            if (pPassword) pTextBox.PasswordChar = '*';
            this.Controls.Add(pLabel);
            this.Controls.Add(pTextBox);
        }

        private void InitializeComponent()
        {
            this.textServerName = new System.Windows.Forms.TextBox();
            this.textLoginName = new System.Windows.Forms.TextBox();
            this.textPassword = new System.Windows.Forms.TextBox();
            this.textProxyLoginName = new System.Windows.Forms.TextBox();
            this.textProxyPassword = new System.Windows.Forms.TextBox();
            this.textCliOptions = new System.Windows.Forms.TextBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonLogin = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.AddField(new System.Windows.Forms.Label(), "Server name:", this.textServerName, "textServerName", 12, false);
            this.AddField(new System.Windows.Forms.Label(), "Login name:", this.textLoginName, "textLoginName", 38, false);
            this.AddField(new System.Windows.Forms.Label(), "Password:", this.textPassword, "textPassword", 64, true);
            this.AddField(new System.Windows.Forms.Label(), "HTTP proxy login (optional):", this.textProxyLoginName, "textProxyLoginName", 90, false);
            this.AddField(new System.Windows.Forms.Label(), "HTTP proxy password:", this.textProxyPassword, "textProxyPassword", 116, true);
            // 
            // textCliOptions
            // 
            this.textCliOptions.Location = new System.Drawing.Point(15, 146);
            this.textCliOptions.Multiline = true;
            this.textCliOptions.Name = "textCliOptions";
            this.textCliOptions.ReadOnly = true;
            this.textCliOptions.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textCliOptions.Size = new System.Drawing.Size(415, 60);
            // 
            // labelStatus
            // 
            this.labelStatus.ForeColor = System.Drawing.Color.DarkRed;
            this.labelStatus.Location = new System.Drawing.Point(12, 212);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(418, 30);
            // 
            // buttonLogin
            // 
            this.buttonLogin.Location = new System.Drawing.Point(274, 248);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.Size = new System.Drawing.Size(75, 23);
            this.buttonLogin.Text = "Login";
            this.buttonLogin.Click += new System.EventHandler(this.ButtonLogin_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Location = new System.Drawing.Point(355, 248);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(75, 23);
            this.buttonExit.Text = "Exit";
            this.buttonExit.Click += new System.EventHandler(this.ButtonExit_Click);
            // 
            // FormRemoteLoginForm
            // 
            this.AcceptButton = this.buttonLogin;
            this.ClientSize = new System.Drawing.Size(444, 283);
            this.Controls.Add(this.textCliOptions);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.buttonExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FormRemoteLoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Login";
            this.Load += new System.EventHandler(this.FormRemoteLoginForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.TextBox textServerName;
        internal System.Windows.Forms.TextBox textLoginName;
        internal System.Windows.Forms.TextBox textPassword;
        internal System.Windows.Forms.TextBox textProxyLoginName;
        internal System.Windows.Forms.TextBox textProxyPassword;
        private System.Windows.Forms.TextBox textCliOptions;
        internal System.Windows.Forms.Label labelStatus;
        internal System.Windows.Forms.Button buttonLogin;
        private System.Windows.Forms.Button buttonExit;
    }
}
