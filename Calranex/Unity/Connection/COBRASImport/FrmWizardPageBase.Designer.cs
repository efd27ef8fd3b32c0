namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FrmWizardPageBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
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

        #region Windows Form Designer generated code

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWizardPageBase));
            this.panelSharedButtons = new System.Windows.Forms.Panel();
            this.buttonPrevious = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.pictureCalranexLogo = new System.Windows.Forms.PictureBox();
            this.panelGradient = new System.Windows.Forms.Panel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelPageDescription = new System.Windows.Forms.Label();
            this.buttonAbout = new System.Windows.Forms.Button();
            this.panelSharedButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCalranexLogo)).BeginInit();
            this.panelGradient.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSharedButtons
            // 
            this.panelSharedButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSharedButtons.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelSharedButtons.Controls.Add(this.buttonAbout);
            this.panelSharedButtons.Controls.Add(this.buttonPrevious);
            this.panelSharedButtons.Controls.Add(this.buttonNext);
            this.panelSharedButtons.Controls.Add(this.buttonHelp);
            this.panelSharedButtons.Controls.Add(this.buttonExit);
            this.panelSharedButtons.Location = new System.Drawing.Point(1, 349);
            this.panelSharedButtons.Name = "panelSharedButtons";
            this.panelSharedButtons.Size = new System.Drawing.Size(689, 56);
            this.panelSharedButtons.TabIndex = 4;
            // 
            // buttonPrevious
            // 
            this.buttonPrevious.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonPrevious.Image = Properties.Resources.left_2_arrow_24;
            this.buttonPrevious.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.buttonPrevious.Location = new System.Drawing.Point(238, 10);
            this.buttonPrevious.Name = "buttonPrevious";
            this.buttonPrevious.Size = new System.Drawing.Size(101, 30);
            this.buttonPrevious.TabIndex = 1;
            this.buttonPrevious.Text = " &Prev";
            this.buttonPrevious.UseVisualStyleBackColor = true;
            this.buttonPrevious.Click += new System.EventHandler(this.ButtonPrevious_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonNext.Image = Properties.Resources.arrow_24;
            this.buttonNext.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonNext.Location = new System.Drawing.Point(345, 10);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(101, 30);
            this.buttonNext.TabIndex = 2;
            this.buttonNext.Text = "&Next";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.ButtonNext_Click);
            // 
            // buttonHelp
            // 
            this.buttonHelp.Image = Properties.Resources.help_24;
            this.buttonHelp.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonHelp.Location = new System.Drawing.Point(12, 10);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(101, 30);
            this.buttonHelp.TabIndex = 3;
            this.buttonHelp.Text = "&Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.ButtonHelp_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExit.Image = Properties.Resources.door_back_24;
            this.buttonExit.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonExit.Location = new System.Drawing.Point(574, 10);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(101, 30);
            this.buttonExit.TabIndex = 4;
            this.buttonExit.Text = "E&xit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.ButtonExit_Click);
            // 
            // pictureCalranexLogo
            // 
            this.pictureCalranexLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureCalranexLogo.Image = Properties.Resources.Calranex_Logo;
            this.pictureCalranexLogo.Location = new System.Drawing.Point(599, 0);
            this.pictureCalranexLogo.Name = "pictureCalranexLogo";
            this.pictureCalranexLogo.Size = new System.Drawing.Size(92, 52);
            this.pictureCalranexLogo.TabIndex = 7;
            this.pictureCalranexLogo.TabStop = false;
            // 
            // panelGradient
            // 
            this.panelGradient.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panelGradient.BackColor = System.Drawing.Color.Transparent;
            this.panelGradient.Controls.Add(this.labelTitle);
            this.panelGradient.Location = new System.Drawing.Point(1, 0);
            this.panelGradient.Name = "panelGradient";
            this.panelGradient.Size = new System.Drawing.Size(606, 52);
            this.panelGradient.TabIndex = 10;
            this.panelGradient.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelGradient_Paint);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new System.Drawing.Point(13, 9);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(72, 24);
            this.labelTitle.TabIndex = 10;
            this.labelTitle.Text = "Label1";
            // 
            // labelPageDescription
            // 
            this.labelPageDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPageDescription.Location = new System.Drawing.Point(12, 57);
            this.labelPageDescription.Name = "labelPageDescription";
            this.labelPageDescription.Size = new System.Drawing.Size(669, 59);
            this.labelPageDescription.TabIndex = 12;
            this.labelPageDescription.Text = "Page description...";
            // 
            // buttonAbout
            // 
            this.buttonAbout.Image = Properties.Resources.info_24;
            this.buttonAbout.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAbout.Location = new System.Drawing.Point(119, 10);
            this.buttonAbout.Name = "buttonAbout";
            this.buttonAbout.Size = new System.Drawing.Size(101, 30);
            this.buttonAbout.TabIndex = 5;
            this.buttonAbout.Text = "&About";
            this.buttonAbout.UseVisualStyleBackColor = true;
            this.buttonAbout.Visible = false;
            this.buttonAbout.Click += new System.EventHandler(this.buttonAbout_Click);
            // 
            // FrmWizardPageBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(693, 402);
            this.Controls.Add(this.labelPageDescription);
            this.Controls.Add(this.pictureCalranexLogo);
            this.Controls.Add(this.panelGradient);
            this.Controls.Add(this.panelSharedButtons);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(660, 440);
            this.Name = "FrmWizardPageBase";
            this.Text = "Unity Connection COBRAS Import";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmWizardPageBase_FormClosed);
            this.Load += new System.EventHandler(this.FrmWizardPageBase_Load);
            this.Resize += new System.EventHandler(this.FrmWizardPageBase_Resize);
            this.panelSharedButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureCalranexLogo)).EndInit();
            this.panelGradient.ResumeLayout(false);
            this.panelGradient.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.Panel panelSharedButtons;
        internal System.Windows.Forms.Button buttonPrevious;
        internal System.Windows.Forms.Button buttonNext;
        internal System.Windows.Forms.Button buttonHelp;
        internal System.Windows.Forms.Button buttonExit;
        internal System.Windows.Forms.PictureBox pictureCalranexLogo;
        private System.Windows.Forms.Panel panelGradient;
        internal System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelPageDescription;
        internal System.Windows.Forms.Button buttonAbout;
    }
}
