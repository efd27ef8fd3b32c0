using System.Windows.Forms;

namespace Calranex.Utility
{
    /// <summary>
    /// The small wait window shown while a long operation runs; its caller closes it when done.
    /// </summary>
    public partial class FrmSplashScreen : Form
    {
        public FrmSplashScreen()
        {
            InitializeComponent();
        }

        public string SplashLabelText
        {
            get { return labelSplash.Text; }
            set { labelSplash.Text = value; }
        }
    }
}
