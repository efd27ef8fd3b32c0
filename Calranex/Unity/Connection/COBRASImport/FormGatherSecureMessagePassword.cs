using System;
using System.Windows.Forms;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// Asks for the password the secure messages of the message backup were archived with.
    /// </summary>
    public partial class FormGatherSecureMessagePassword : Form
    {
        public FormGatherSecureMessagePassword()
        {
            InitializeComponent();
        }

        public string SecureMessagePassword
        {
            get { return textPassword.Text; }
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            if (textPassword.Text.Length == 0)
            {
                MessageBox.Show("Enter the password the secure messages were backed up with.");
                DialogResult = DialogResult.None;
            }
        }
    }
}
