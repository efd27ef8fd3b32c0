namespace Calranex.Utility
{
    partial class FrmSplashScreen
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

        private void InitializeComponent()
        {
            this.labelSplash = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelSplash
            // 
            this.labelSplash.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSplash.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.labelSplash.Name = "labelSplash";
            this.labelSplash.Text = "Working...";
            this.labelSplash.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FrmSplashScreen
            // 
            this.ClientSize = new System.Drawing.Size(320, 90);
            this.ControlBox = false;
            this.Controls.Add(this.labelSplash);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FrmSplashScreen";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Please wait";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelSplash;
    }
}
