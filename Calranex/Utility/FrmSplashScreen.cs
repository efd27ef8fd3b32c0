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

        /// <summary>
        /// The text shown. Loaders set it from a worker thread while the window's own thread waits
        /// for them and pumps its messages; such a change is handed to the window's thread.
        /// </summary>
        public string SplashLabelText
        {
            get { return labelSplash.Text; }
            set
            {
                if (InvokeRequired) Invoke(new MethodInvoker(() => labelSplash.Text = value));
                else labelSplash.Text = value;
            }
        }
    }
}
