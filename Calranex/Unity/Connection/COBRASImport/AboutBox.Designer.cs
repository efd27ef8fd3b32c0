using System;

namespace Calranex.Unity.Connection.COBRASImport
{
    partial class AboutBox : global::System.Windows.Forms.Form
    {

        //Form overrides dispose to clean up the component list.
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
            this.LogoPictureBox = new global::System.Windows.Forms.PictureBox();
            this.button1 = new global::System.Windows.Forms.Button();
            this.LabelProductName = new global::System.Windows.Forms.Label();
            this.LabelVersion = new global::System.Windows.Forms.Label();
            this.LabelCopyright = new global::System.Windows.Forms.Label();
            this.LabelCompanyName = new global::System.Windows.Forms.Label();
            this.linkLabelCheckForUpdatedVersion = new global::System.Windows.Forms.LinkLabel();
            ((global::System.ComponentModel.ISupportInitialize)(this.LogoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // LogoPictureBox
            // 
            this.LogoPictureBox.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.database_back_128;
            this.LogoPictureBox.Location = new global::System.Drawing.Point(12, 12);
            this.LogoPictureBox.Name = "LogoPictureBox";
            this.LogoPictureBox.Size = new global::System.Drawing.Size(129, 132);
            this.LogoPictureBox.TabIndex = 0;
            this.LogoPictureBox.TabStop = false;
            // 
            // button1
            // 
            this.button1.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.button1.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.button1.ImageAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            this.button1.Location = new global::System.Drawing.Point(277, 133);
            this.button1.Name = "button1";
            this.button1.Size = new global::System.Drawing.Size(89, 27);
            this.button1.TabIndex = 1;
            this.button1.Text = "&OK";
            // 
            // LabelProductName
            // 
            this.LabelProductName.AutoSize = true;
            this.LabelProductName.Location = new global::System.Drawing.Point(148, 13);
            this.LabelProductName.Name = "LabelProductName";
            this.LabelProductName.Size = new global::System.Drawing.Size(81, 13);
            this.LabelProductName.TabIndex = 2;
            this.LabelProductName.Text = "Calranex Systems, ";
            // 
            // LabelVersion
            // 
            this.LabelVersion.AutoSize = true;
            this.LabelVersion.Location = new global::System.Drawing.Point(148, 36);
            this.LabelVersion.Name = "LabelVersion";
            this.LabelVersion.Size = new global::System.Drawing.Size(68, 13);
            this.LabelVersion.TabIndex = 3;
            this.LabelVersion.Text = "LabelVersion";
            // 
            // LabelCopyright
            // 
            this.LabelCopyright.AutoSize = true;
            this.LabelCopyright.Location = new global::System.Drawing.Point(147, 59);
            this.LabelCopyright.Name = "LabelCopyright";
            this.LabelCopyright.Size = new global::System.Drawing.Size(77, 13);
            this.LabelCopyright.TabIndex = 4;
            this.LabelCopyright.Text = "LabelCopyright";
            // 
            // LabelCompanyName
            // 
            this.LabelCompanyName.AutoSize = true;
            this.LabelCompanyName.Location = new global::System.Drawing.Point(148, 82);
            this.LabelCompanyName.Name = "LabelCompanyName";
            this.LabelCompanyName.Size = new global::System.Drawing.Size(105, 13);
            this.LabelCompanyName.TabIndex = 5;
            this.LabelCompanyName.Text = "LabelCompanyName";
            // 
            // linkLabelCheckForUpdatedVersion
            // 
            this.linkLabelCheckForUpdatedVersion.AutoSize = true;
            this.linkLabelCheckForUpdatedVersion.Location = new global::System.Drawing.Point(148, 105);
            this.linkLabelCheckForUpdatedVersion.Name = "linkLabelCheckForUpdatedVersion";
            this.linkLabelCheckForUpdatedVersion.Size = new global::System.Drawing.Size(135, 13);
            this.linkLabelCheckForUpdatedVersion.TabIndex = 6;
            this.linkLabelCheckForUpdatedVersion.TabStop = true;
            this.linkLabelCheckForUpdatedVersion.Text = "Check for Updated Version";
            this.linkLabelCheckForUpdatedVersion.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelCheckForUpdatedVersion_LinkClicked);
            // 
            // AboutBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new global::System.Drawing.Size(375, 165);
            this.Controls.Add(this.linkLabelCheckForUpdatedVersion);
            this.Controls.Add(this.LabelCompanyName);
            this.Controls.Add(this.LabelCopyright);
            this.Controls.Add(this.LabelVersion);
            this.Controls.Add(this.LabelProductName);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.LogoPictureBox);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.Padding = new global::System.Windows.Forms.Padding(9);
            this.ShowInTaskbar = false;
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Unity Connection COBRAS Import";
            this.Load += new System.EventHandler(this.AboutBox1_Load);
            ((global::System.ComponentModel.ISupportInitialize)(this.LogoPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        internal System.Windows.Forms.PictureBox LogoPictureBox;
        private System.ComponentModel.Container components = null;
        internal System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label LabelProductName;
        private System.Windows.Forms.Label LabelVersion;
        private System.Windows.Forms.Label LabelCopyright;
        private System.Windows.Forms.Label LabelCompanyName;
        private System.Windows.Forms.LinkLabel linkLabelCheckForUpdatedVersion;
    }
}
