namespace Calranex.Unity.Connection.COBRASImport
{
    partial class FormRoutingRulePlacement
    {
        private System.ComponentModel.IContainer components;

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
            this.SuspendLayout();
            // 
            // FormRoutingRulePlacement
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(999, 543);
            this.Name = "FormRoutingRulePlacement";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormRoutingRulePlacement_Load);
            this.ResumeLayout(false);
        }
    }
}
