namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FormUserOverrides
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
            this.chkOverrideSetForSelfEnrollment = new System.Windows.Forms.CheckBox();
            this.chkOverrideMaxMsgLength = new System.Windows.Forms.CheckBox();
            this.chkOverridePWDoesNotExpire = new System.Windows.Forms.CheckBox();
            this.chkOverrideMustChangePW = new System.Windows.Forms.CheckBox();
            this.chkOverrideCantChangePW = new System.Windows.Forms.CheckBox();
            this.chkOverrideSkipPWFromKnownExtension = new System.Windows.Forms.CheckBox();
            this.chkOverrideSendNDRs = new System.Windows.Forms.CheckBox();
            this.chkOverrideListInDirectory = new System.Windows.Forms.CheckBox();
            this.chkSetForSelfEnrollment = new System.Windows.Forms.CheckBox();
            this.chkPWDoesNotExpire = new System.Windows.Forms.CheckBox();
            this.chkMustChangePW = new System.Windows.Forms.CheckBox();
            this.chkCantChangePW = new System.Windows.Forms.CheckBox();
            this.chkSkipPWFromKnownExtension = new System.Windows.Forms.CheckBox();
            this.chkSendNDRs = new System.Windows.Forms.CheckBox();
            this.chkListInDirectory = new System.Windows.Forms.CheckBox();
            this.lblMaxMsgLength = new System.Windows.Forms.Label();
            this.numMaxMsgLength = new System.Windows.Forms.NumericUpDown();
            this.lblMaxMsgLength2 = new System.Windows.Forms.Label();
            this.chkIgnoreMailstoreMap = new System.Windows.Forms.CheckBox();
            this.chkOverrideMailstoreMap = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxMsgLength)).BeginInit();
            this.SuspendLayout();
            // 
            // chkOverrideSetForSelfEnrollment
            // 
            this.chkOverrideSetForSelfEnrollment.AutoSize = true;
            this.chkOverrideSetForSelfEnrollment.Location = new System.Drawing.Point(24, 134);
            this.chkOverrideSetForSelfEnrollment.Name = "chkOverrideSetForSelfEnrollment";
            this.chkOverrideSetForSelfEnrollment.Size = new System.Drawing.Size(101, 17);
            this.chkOverrideSetForSelfEnrollment.TabIndex = 3;
            this.chkOverrideSetForSelfEnrollment.Text = "Override default";
            this.chkOverrideSetForSelfEnrollment.UseVisualStyleBackColor = true;
            this.chkOverrideSetForSelfEnrollment.CheckedChanged += new System.EventHandler(this.ChkOverrideSetForSelfEnrollment_CheckedChanged);
            // 
            // chkOverrideMaxMsgLength
            // 
            this.chkOverrideMaxMsgLength.AutoSize = true;
            this.chkOverrideMaxMsgLength.Location = new System.Drawing.Point(24, 372);
            this.chkOverrideMaxMsgLength.Name = "chkOverrideMaxMsgLength";
            this.chkOverrideMaxMsgLength.Size = new System.Drawing.Size(101, 17);
            this.chkOverrideMaxMsgLength.TabIndex = 17;
            this.chkOverrideMaxMsgLength.Text = "Override default";
            this.chkOverrideMaxMsgLength.UseVisualStyleBackColor = true;
            this.chkOverrideMaxMsgLength.CheckedChanged += new System.EventHandler(this.ChkOverrideMaxMsgLength_CheckedChanged);
            // 
            // chkOverridePWDoesNotExpire
            // 
            this.chkOverridePWDoesNotExpire.AutoSize = true;
            this.chkOverridePWDoesNotExpire.Location = new System.Drawing.Point(24, 338);
            this.chkOverridePWDoesNotExpire.Name = "chkOverridePWDoesNotExpire";
            this.chkOverridePWDoesNotExpire.Size = new System.Drawing.Size(101, 17);
            this.chkOverridePWDoesNotExpire.TabIndex = 15;
            this.chkOverridePWDoesNotExpire.Text = "Override default";
            this.chkOverridePWDoesNotExpire.UseVisualStyleBackColor = true;
            this.chkOverridePWDoesNotExpire.CheckedChanged += new System.EventHandler(this.ChkOverridePwDoesNotExpire_CheckedChanged);
            // 
            // chkOverrideMustChangePW
            // 
            this.chkOverrideMustChangePW.AutoSize = true;
            this.chkOverrideMustChangePW.Location = new System.Drawing.Point(24, 304);
            this.chkOverrideMustChangePW.Name = "chkOverrideMustChangePW";
            this.chkOverrideMustChangePW.Size = new System.Drawing.Size(101, 17);
            this.chkOverrideMustChangePW.TabIndex = 13;
            this.chkOverrideMustChangePW.Text = "Override default";
            this.chkOverrideMustChangePW.UseVisualStyleBackColor = true;
            this.chkOverrideMustChangePW.CheckedChanged += new System.EventHandler(this.ChkOverrideMustChangePw_CheckedChanged);
            // 
            // chkOverrideCantChangePW
            // 
            this.chkOverrideCantChangePW.AutoSize = true;
            this.chkOverrideCantChangePW.Location = new System.Drawing.Point(24, 270);
            this.chkOverrideCantChangePW.Name = "chkOverrideCantChangePW";
            this.chkOverrideCantChangePW.Size = new System.Drawing.Size(101, 17);
            this.chkOverrideCantChangePW.TabIndex = 11;
            this.chkOverrideCantChangePW.Text = "Override default";
            this.chkOverrideCantChangePW.UseVisualStyleBackColor = true;
            this.chkOverrideCantChangePW.CheckedChanged += new System.EventHandler(this.ChkOverrideCantChangePw_CheckedChanged);
            // 
            // chkOverrideSkipPWFromKnownExtension
            // 
            this.chkOverrideSkipPWFromKnownExtension.AutoSize = true;
            this.chkOverrideSkipPWFromKnownExtension.Location = new System.Drawing.Point(24, 236);
            this.chkOverrideSkipPWFromKnownExtension.Name = "chkOverrideSkipPWFromKnownExtension";
            this.chkOverrideSkipPWFromKnownExtension.Size = new System.Drawing.Size(101, 17);
            this.chkOverrideSkipPWFromKnownExtension.TabIndex = 9;
            this.chkOverrideSkipPWFromKnownExtension.Text = "Override default";
            this.chkOverrideSkipPWFromKnownExtension.UseVisualStyleBackColor = true;
            this.chkOverrideSkipPWFromKnownExtension.CheckedChanged += new System.EventHandler(this.ChkOverrideSkipPwFromKnownExtension_CheckedChanged);
            // 
            // chkOverrideSendNDRs
            // 
            this.chkOverrideSendNDRs.AutoSize = true;
            this.chkOverrideSendNDRs.Location = new System.Drawing.Point(24, 202);
            this.chkOverrideSendNDRs.Name = "chkOverrideSendNDRs";
            this.chkOverrideSendNDRs.Size = new System.Drawing.Size(101, 17);
            this.chkOverrideSendNDRs.TabIndex = 7;
            this.chkOverrideSendNDRs.Text = "Override default";
            this.chkOverrideSendNDRs.UseVisualStyleBackColor = true;
            this.chkOverrideSendNDRs.CheckedChanged += new System.EventHandler(this.ChkOverrideSendNdRs_CheckedChanged);
            // 
            // chkOverrideListInDirectory
            // 
            this.chkOverrideListInDirectory.AutoSize = true;
            this.chkOverrideListInDirectory.Location = new System.Drawing.Point(24, 168);
            this.chkOverrideListInDirectory.Name = "chkOverrideListInDirectory";
            this.chkOverrideListInDirectory.Size = new System.Drawing.Size(101, 17);
            this.chkOverrideListInDirectory.TabIndex = 5;
            this.chkOverrideListInDirectory.Text = "Override default";
            this.chkOverrideListInDirectory.UseVisualStyleBackColor = true;
            this.chkOverrideListInDirectory.CheckedChanged += new System.EventHandler(this.ChkOverrideListInDirectory_CheckedChanged);
            // 
            // chkSetForSelfEnrollment
            // 
            this.chkSetForSelfEnrollment.AutoSize = true;
            this.chkSetForSelfEnrollment.Enabled = false;
            this.chkSetForSelfEnrollment.ForeColor = System.Drawing.Color.Blue;
            this.chkSetForSelfEnrollment.Location = new System.Drawing.Point(128, 134);
            this.chkSetForSelfEnrollment.Name = "chkSetForSelfEnrollment";
            this.chkSetForSelfEnrollment.Size = new System.Drawing.Size(187, 17);
            this.chkSetForSelfEnrollment.TabIndex = 4;
            this.chkSetForSelfEnrollment.Text = "Set for self-enrollment at next login";
            this.chkSetForSelfEnrollment.UseVisualStyleBackColor = true;
            // 
            // chkPWDoesNotExpire
            // 
            this.chkPWDoesNotExpire.AutoSize = true;
            this.chkPWDoesNotExpire.Enabled = false;
            this.chkPWDoesNotExpire.ForeColor = System.Drawing.Color.Blue;
            this.chkPWDoesNotExpire.Location = new System.Drawing.Point(128, 338);
            this.chkPWDoesNotExpire.Name = "chkPWDoesNotExpire";
            this.chkPWDoesNotExpire.Size = new System.Drawing.Size(180, 17);
            this.chkPWDoesNotExpire.TabIndex = 16;
            this.chkPWDoesNotExpire.Text = "Phone password does not expire";
            this.chkPWDoesNotExpire.UseVisualStyleBackColor = true;
            // 
            // chkMustChangePW
            // 
            this.chkMustChangePW.AutoSize = true;
            this.chkMustChangePW.Enabled = false;
            this.chkMustChangePW.ForeColor = System.Drawing.Color.Blue;
            this.chkMustChangePW.Location = new System.Drawing.Point(128, 304);
            this.chkMustChangePW.Name = "chkMustChangePW";
            this.chkMustChangePW.Size = new System.Drawing.Size(253, 17);
            this.chkMustChangePW.TabIndex = 14;
            this.chkMustChangePW.Text = "User must change phone password at next login";
            this.chkMustChangePW.UseVisualStyleBackColor = true;
            // 
            // chkCantChangePW
            // 
            this.chkCantChangePW.AutoSize = true;
            this.chkCantChangePW.Enabled = false;
            this.chkCantChangePW.ForeColor = System.Drawing.Color.Blue;
            this.chkCantChangePW.Location = new System.Drawing.Point(128, 270);
            this.chkCantChangePW.Name = "chkCantChangePW";
            this.chkCantChangePW.Size = new System.Drawing.Size(204, 17);
            this.chkCantChangePW.TabIndex = 12;
            this.chkCantChangePW.Text = "User cannot change phone password";
            this.chkCantChangePW.UseVisualStyleBackColor = true;
            // 
            // chkSkipPWFromKnownExtension
            // 
            this.chkSkipPWFromKnownExtension.AutoSize = true;
            this.chkSkipPWFromKnownExtension.Enabled = false;
            this.chkSkipPWFromKnownExtension.ForeColor = System.Drawing.Color.Blue;
            this.chkSkipPWFromKnownExtension.Location = new System.Drawing.Point(128, 236);
            this.chkSkipPWFromKnownExtension.Name = "chkSkipPWFromKnownExtension";
            this.chkSkipPWFromKnownExtension.Size = new System.Drawing.Size(272, 17);
            this.chkSkipPWFromKnownExtension.TabIndex = 10;
            this.chkSkipPWFromKnownExtension.Text = "Skip password when calling from a known extension";
            this.chkSkipPWFromKnownExtension.UseVisualStyleBackColor = true;
            // 
            // chkSendNDRs
            // 
            this.chkSendNDRs.AutoSize = true;
            this.chkSendNDRs.Enabled = false;
            this.chkSendNDRs.ForeColor = System.Drawing.Color.Blue;
            this.chkSendNDRs.Location = new System.Drawing.Point(128, 202);
            this.chkSendNDRs.Name = "chkSendNDRs";
            this.chkSendNDRs.Size = new System.Drawing.Size(278, 17);
            this.chkSendNDRs.TabIndex = 8;
            this.chkSendNDRs.Text = "Send non-delivery receipts on failed message delivery";
            this.chkSendNDRs.UseVisualStyleBackColor = true;
            // 
            // chkListInDirectory
            // 
            this.chkListInDirectory.AutoSize = true;
            this.chkListInDirectory.Enabled = false;
            this.chkListInDirectory.ForeColor = System.Drawing.Color.Blue;
            this.chkListInDirectory.Location = new System.Drawing.Point(128, 168);
            this.chkListInDirectory.Name = "chkListInDirectory";
            this.chkListInDirectory.Size = new System.Drawing.Size(96, 17);
            this.chkListInDirectory.TabIndex = 6;
            this.chkListInDirectory.Text = "List in directory";
            this.chkListInDirectory.UseVisualStyleBackColor = true;
            // 
            // lblMaxMsgLength
            // 
            this.lblMaxMsgLength.AutoSize = true;
            this.lblMaxMsgLength.Enabled = false;
            this.lblMaxMsgLength.ForeColor = System.Drawing.Color.Blue;
            this.lblMaxMsgLength.Location = new System.Drawing.Point(125, 373);
            this.lblMaxMsgLength.Name = "lblMaxMsgLength";
            this.lblMaxMsgLength.Size = new System.Drawing.Size(131, 13);
            this.lblMaxMsgLength.TabIndex = 18;
            this.lblMaxMsgLength.Text = "Maximum message length:";
            // 
            // numMaxMsgLength
            // 
            this.numMaxMsgLength.Enabled = false;
            this.numMaxMsgLength.Location = new System.Drawing.Point(262, 371);
            this.numMaxMsgLength.Maximum = new decimal(new int[] {
            1200,
            0,
            0,
            0});
            this.numMaxMsgLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numMaxMsgLength.Name = "numMaxMsgLength";
            this.numMaxMsgLength.Size = new System.Drawing.Size(70, 20);
            this.numMaxMsgLength.TabIndex = 19;
            this.numMaxMsgLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblMaxMsgLength2
            // 
            this.lblMaxMsgLength2.AutoSize = true;
            this.lblMaxMsgLength2.Enabled = false;
            this.lblMaxMsgLength2.ForeColor = System.Drawing.Color.Blue;
            this.lblMaxMsgLength2.Location = new System.Drawing.Point(338, 373);
            this.lblMaxMsgLength2.Name = "lblMaxMsgLength2";
            this.lblMaxMsgLength2.Size = new System.Drawing.Size(101, 13);
            this.lblMaxMsgLength2.TabIndex = 20;
            this.lblMaxMsgLength2.Text = "(1 to 1200 seconds)";
            // 
            // chkIgnoreMailstoreMap
            // 
            this.chkIgnoreMailstoreMap.AutoSize = true;
            this.chkIgnoreMailstoreMap.Enabled = false;
            this.chkIgnoreMailstoreMap.ForeColor = System.Drawing.Color.Blue;
            this.chkIgnoreMailstoreMap.Location = new System.Drawing.Point(128, 405);
            this.chkIgnoreMailstoreMap.Name = "chkIgnoreMailstoreMap";
            this.chkIgnoreMailstoreMap.Size = new System.Drawing.Size(378, 17);
            this.chkIgnoreMailstoreMap.TabIndex = 22;
            this.chkIgnoreMailstoreMap.Text = "Ignore existing mailstore mapping and defer to template on new user create";
            this.chkIgnoreMailstoreMap.UseVisualStyleBackColor = true;
            // 
            // chkOverrideMailstoreMap
            // 
            this.chkOverrideMailstoreMap.AutoSize = true;
            this.chkOverrideMailstoreMap.Location = new System.Drawing.Point(24, 405);
            this.chkOverrideMailstoreMap.Name = "chkOverrideMailstoreMap";
            this.chkOverrideMailstoreMap.Size = new System.Drawing.Size(101, 17);
            this.chkOverrideMailstoreMap.TabIndex = 21;
            this.chkOverrideMailstoreMap.Text = "Override default";
            this.chkOverrideMailstoreMap.UseVisualStyleBackColor = true;
            this.chkOverrideMailstoreMap.CheckedChanged += new System.EventHandler(this.ChkOverrideMailstoreMap_CheckedChanged);
            // 
            // FormUserOverrides
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(884, 543);
            this.Controls.Add(this.chkIgnoreMailstoreMap);
            this.Controls.Add(this.chkOverrideMailstoreMap);
            this.Controls.Add(this.lblMaxMsgLength2);
            this.Controls.Add(this.numMaxMsgLength);
            this.Controls.Add(this.lblMaxMsgLength);
            this.Controls.Add(this.chkListInDirectory);
            this.Controls.Add(this.chkSendNDRs);
            this.Controls.Add(this.chkSkipPWFromKnownExtension);
            this.Controls.Add(this.chkCantChangePW);
            this.Controls.Add(this.chkMustChangePW);
            this.Controls.Add(this.chkPWDoesNotExpire);
            this.Controls.Add(this.chkSetForSelfEnrollment);
            this.Controls.Add(this.chkOverrideListInDirectory);
            this.Controls.Add(this.chkOverrideSendNDRs);
            this.Controls.Add(this.chkOverrideSkipPWFromKnownExtension);
            this.Controls.Add(this.chkOverrideCantChangePW);
            this.Controls.Add(this.chkOverrideMustChangePW);
            this.Controls.Add(this.chkOverridePWDoesNotExpire);
            this.Controls.Add(this.chkOverrideMaxMsgLength);
            this.Controls.Add(this.chkOverrideSetForSelfEnrollment);
            this.Name = "FormUserOverrides";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormUserOverrides_Load);
            this.Shown += new System.EventHandler(this.FormUserOverrides_Shown);
            this.Controls.SetChildIndex(this.chkOverrideSetForSelfEnrollment, 0);
            this.Controls.SetChildIndex(this.chkOverrideMaxMsgLength, 0);
            this.Controls.SetChildIndex(this.chkOverridePWDoesNotExpire, 0);
            this.Controls.SetChildIndex(this.chkOverrideMustChangePW, 0);
            this.Controls.SetChildIndex(this.chkOverrideCantChangePW, 0);
            this.Controls.SetChildIndex(this.chkOverrideSkipPWFromKnownExtension, 0);
            this.Controls.SetChildIndex(this.chkOverrideSendNDRs, 0);
            this.Controls.SetChildIndex(this.chkOverrideListInDirectory, 0);
            this.Controls.SetChildIndex(this.chkSetForSelfEnrollment, 0);
            this.Controls.SetChildIndex(this.chkPWDoesNotExpire, 0);
            this.Controls.SetChildIndex(this.chkMustChangePW, 0);
            this.Controls.SetChildIndex(this.chkCantChangePW, 0);
            this.Controls.SetChildIndex(this.chkSkipPWFromKnownExtension, 0);
            this.Controls.SetChildIndex(this.chkSendNDRs, 0);
            this.Controls.SetChildIndex(this.chkListInDirectory, 0);
            this.Controls.SetChildIndex(this.lblMaxMsgLength, 0);
            this.Controls.SetChildIndex(this.numMaxMsgLength, 0);
            this.Controls.SetChildIndex(this.lblMaxMsgLength2, 0);
            this.Controls.SetChildIndex(this.chkOverrideMailstoreMap, 0);
            this.Controls.SetChildIndex(this.chkIgnoreMailstoreMap, 0);
            ((System.ComponentModel.ISupportInitialize)(this.numMaxMsgLength)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkOverrideSetForSelfEnrollment;
        private System.Windows.Forms.CheckBox chkOverrideMaxMsgLength;
        private System.Windows.Forms.CheckBox chkOverridePWDoesNotExpire;
        private System.Windows.Forms.CheckBox chkOverrideMustChangePW;
        private System.Windows.Forms.CheckBox chkOverrideCantChangePW;
        private System.Windows.Forms.CheckBox chkOverrideSkipPWFromKnownExtension;
        private System.Windows.Forms.CheckBox chkOverrideSendNDRs;
        private System.Windows.Forms.CheckBox chkOverrideListInDirectory;
        private System.Windows.Forms.CheckBox chkSetForSelfEnrollment;
        private System.Windows.Forms.CheckBox chkPWDoesNotExpire;
        private System.Windows.Forms.CheckBox chkMustChangePW;
        private System.Windows.Forms.CheckBox chkCantChangePW;
        private System.Windows.Forms.CheckBox chkSkipPWFromKnownExtension;
        private System.Windows.Forms.CheckBox chkSendNDRs;
        private System.Windows.Forms.CheckBox chkListInDirectory;
        private System.Windows.Forms.Label lblMaxMsgLength;
        private System.Windows.Forms.NumericUpDown numMaxMsgLength;
        private System.Windows.Forms.Label lblMaxMsgLength2;
        private System.Windows.Forms.CheckBox chkIgnoreMailstoreMap;
        private System.Windows.Forms.CheckBox chkOverrideMailstoreMap;
    }
}
