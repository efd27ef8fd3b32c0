using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Import.Tests
{
    /// <summary>
    /// Drives wizard pages as a user would, and answers the message boxes they show (recording
    /// their text) so that a test never waits on one.
    /// </summary>
    public sealed class WizardDriver : System.IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 100 };
        public readonly List<string> Messages = new List<string>();

        public WizardDriver()
        {
            _timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Messages.Add(string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text)) + " " + box.Text);
                    box.DialogResult = DialogResult.OK;
                    box.Close();
                }
            };
            _timer.Start();
        }

        public static T Find<T>(Form pForm, string pName) where T : Control => (T)pForm.Controls.Find(pName, true).Single();

        public static void Click(Form pForm, string pName) => Find<Button>(pForm, pName).PerformClick();

        public void Dispose() => _timer.Dispose();
    }
}
