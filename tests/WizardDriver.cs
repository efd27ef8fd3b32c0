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
                    // Mono's message box draws its text itself and keeps it in a private field.
                    Messages.Add(string.Join(" ", box.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box))));
                    box.DialogResult = DialogResult.OK;
                    box.Close();
                }
            };
            _timer.Start();
        }

        /// <summary>Forgets every page's Default instance, so the next use builds a fresh page.</summary>
        public static void ResetPages()
        {
            foreach (var type in typeof(Calranex.Unity.Connection.COBRASImport.FormMain).Assembly.GetTypes().Where(t => typeof(Form).IsAssignableFrom(t)))
            {
                var field = type.GetField("_defaultInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                if (field == null) continue;
                (field.GetValue(null) as Form)?.Hide();
                field.SetValue(null, null);
            }
        }

        public static T Find<T>(Form pForm, string pName) where T : Control => (T)pForm.Controls.Find(pName, true).Single();

        public static void Click(Form pForm, string pName) => Find<Button>(pForm, pName).PerformClick();

        public void Dispose() => _timer.Dispose();
    }
}
