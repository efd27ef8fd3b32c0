/*
 * Wizard page with one checkbox where the user chooses whether corporate email addresses from the
 * backup are used when creating new users. Other code reads the choice through
 * IncludeCorporateEmailAddress, and Default holds one shared instance that is cleared when the
 * form closes.
 */
using System;
using System.Windows.Forms;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormCorporateEmailChoice : FrmWizardPageBase
    {
        private static FormCorporateEmailChoice _defaultInstance;
        private System.ComponentModel.IContainer components;
        private Label labelDescription2;
        private CheckBox chkIncludeCorporateEmailAddress;

        public static FormCorporateEmailChoice Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormCorporateEmailChoice();
                    // Clearing the instance on close means the next Default access builds a new
                    // form whose checkbox starts unchecked.
                    _defaultInstance.FormClosed += defaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }
        private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        /// <summary>
        /// Reads the checkbox live rather than a cached copy, so it always matches the current
        /// state of the box.
        /// </summary>
        public bool IncludeCorporateEmailAddress
        {
            get { return chkIncludeCorporateEmailAddress.Checked; }
        }

        public FormCorporateEmailChoice()
        {
            InitializeComponent();
        }

        private void FormCorporateEmailChoice_Load(object sender, EventArgs e)
        {
            Calranex.Utility.Logger.Log("Entering FormCorporateEmailChoice", true, true, false, false, false, false, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCorporateEmailChoice));
            this.labelDescription2 = new Label();
            this.chkIncludeCorporateEmailAddress = new CheckBox();
            this.SuspendLayout();
            // 
            // labelDescription2
            // 
            this.labelDescription2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelDescription2.Location = new System.Drawing.Point(12, 164);
            this.labelDescription2.Name = "labelDescription2";
            this.labelDescription2.Size = new System.Drawing.Size(840, 87);
            this.labelDescription2.TabIndex = 13;
            this.labelDescription2.Text = resources.GetString("labelDescription2.Text");
            // 
            // chkIncludeCorporateEmailAddress
            // 
            this.chkIncludeCorporateEmailAddress.AutoSize = true;
            this.chkIncludeCorporateEmailAddress.Location = new System.Drawing.Point(17, 129);
            this.chkIncludeCorporateEmailAddress.Name = "chkIncludeCorporateEmailAddress";
            this.chkIncludeCorporateEmailAddress.Size = new System.Drawing.Size(351, 17);
            this.chkIncludeCorporateEmailAddress.TabIndex = 14;
            this.chkIncludeCorporateEmailAddress.Text = "Include corporate email addresses from backup for new user creation";
            this.chkIncludeCorporateEmailAddress.UseVisualStyleBackColor = true;
            // 
            // FormCorporateEmailChoice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(865, 554);
            this.Controls.Add(this.labelDescription2);
            this.Controls.Add(this.chkIncludeCorporateEmailAddress);
            this.Name = "FormCorporateEmailChoice";
            this.Text = "ERROR";
            this.Load += this.FormCorporateEmailChoice_Load;
            this.Controls.SetChildIndex(this.chkIncludeCorporateEmailAddress, 0);
            this.Controls.SetChildIndex(this.labelDescription2, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
