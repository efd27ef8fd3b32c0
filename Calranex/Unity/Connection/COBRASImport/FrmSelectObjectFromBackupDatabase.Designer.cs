using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FrmSelectObjectFromBackupDatabase
    {
        private System.ComponentModel.Container components;
        internal GroupBox GroupBox1;
        internal TextBox textSearchString;
        internal ComboBox comboSearchAs;
        internal ComboBox comboSearchBy;
        internal Button buttonFind;
        internal Button buttonCancel;
        internal Button buttonOK;
        private CustomDataGridView dataGridView1;

        /// <summary>
        /// Releases the components held by the form
        /// </summary>
        /// <param name="disposing">true when called from Dispose</param>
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

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmSelectObjectFromConnection));
            this.GroupBox1 = new GroupBox();
            this.textSearchString = new TextBox();
            this.comboSearchAs = new ComboBox();
            this.comboSearchBy = new ComboBox();
            this.buttonFind = new Button();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.dataGridView1 = new CustomDataGridView();
            this.GroupBox1.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // GroupBox1
            // 
            this.GroupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.GroupBox1.Controls.Add(this.textSearchString);
            this.GroupBox1.Controls.Add(this.comboSearchAs);
            this.GroupBox1.Controls.Add(this.comboSearchBy);
            this.GroupBox1.Location = new Point(12, 12);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new Size(359, 47);
            this.GroupBox1.TabIndex = 18;
            this.GroupBox1.TabStop = false;
            this.GroupBox1.Text = "Search by (blank string returns all rows)";
            // 
            // textSearchString
            // 
            this.textSearchString.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textSearchString.Location = new Point(205, 19);
            this.textSearchString.MaxLength = 20;
            this.textSearchString.Name = "textSearchString";
            this.textSearchString.Size = new Size(148, 20);
            this.textSearchString.TabIndex = 3;
            // 
            // comboSearchAs
            // 
            this.comboSearchAs.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboSearchAs.FormattingEnabled = true;
            this.comboSearchAs.Items.AddRange(new object[] { "Starts with", "Contains", "Is Exactly" });
            this.comboSearchAs.Location = new Point(125, 19);
            this.comboSearchAs.Name = "comboSearchAs";
            this.comboSearchAs.Size = new Size(74, 21);
            this.comboSearchAs.TabIndex = 2;
            // 
            // comboSearchBy
            // 
            this.comboSearchBy.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboSearchBy.FormattingEnabled = true;
            this.comboSearchBy.Items.AddRange(new object[] { "Alias", "Display Name", "Extension" });
            this.comboSearchBy.Location = new Point(6, 19);
            this.comboSearchBy.Name = "comboSearchBy";
            this.comboSearchBy.Size = new Size(113, 21);
            this.comboSearchBy.TabIndex = 1;
            // 
            // buttonFind
            // 
            this.buttonFind.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonFind.Image = Calranex.Unity.Connection.COBRASImport.Properties.Resources.binoculares_24;
            this.buttonFind.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonFind.Location = new Point(388, 25);
            this.buttonFind.Name = "buttonFind";
            this.buttonFind.Size = new Size(100, 30);
            this.buttonFind.TabIndex = 14;
            this.buttonFind.Text = "&Search";
            this.buttonFind.Click += new EventHandler(this.ButtonFind_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Image = Calranex.Unity.Connection.COBRASImport.Properties.Resources.x_24;
            this.buttonCancel.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonCancel.Location = new Point(600, 25);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(100, 30);
            this.buttonCancel.TabIndex = 16;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.Click += new EventHandler(this.ButtonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonOK.Image = Calranex.Unity.Connection.COBRASImport.Properties.Resources.ok_24;
            this.buttonOK.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonOK.Location = new Point(494, 25);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(100, 30);
            this.buttonOK.TabIndex = 15;
            this.buttonOK.Text = "&OK";
            this.buttonOK.Click += new EventHandler(this.ButtonOK_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dataGridView1.Location = new Point(12, 65);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.Size = new Size(688, 296);
            this.dataGridView1.TabIndex = 19;
            this.dataGridView1.DoubleClick += new EventHandler(this.dataGridView1_DoubleClick);
            // 
            // FrmSelectObjectFromBackupDatabase
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(712, 373);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.GroupBox1);
            this.Controls.Add(this.buttonFind);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(720, 400);
            this.Name = "FrmSelectObjectFromConnection";
            this.Text = "Search for Distribution List";
            this.Activated += new EventHandler(this.FrmSelectObjectFromConnection_Activated);
            this.Load += new EventHandler(this.FrmSelectObjectFromConnection_Load);
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox1.PerformLayout();
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
