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

        /// <summary>What the next server pick dialog searches for; it takes the first object found.</summary>
        public string PickSearch = "";

        /// <summary>The server the login dialog of a hot mode target logs in to.</summary>
        public string TargetServer = "";

        public WizardDriver()
        {
            _timer.Tick += (s, e) =>
            {
                foreach (var login in Application.OpenForms.OfType<Calranex.Unity.Connection.COBRASImport.FormRemoteLoginForm>().Where(f => f.Visible && f.Modal).ToList())
                {
                    login.textServerName.Text = TargetServer;
                    login.textLoginName.Text = "administrator";
                    login.textPassword.Text = "ecsbulab";
                    login.buttonLogin.PerformClick();
                }
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // Mono's message box draws its text itself and keeps it in a private field.
                    Messages.Add(string.Join(" ", box.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box))));
                    box.DialogResult = DialogResult.OK;
                    box.Close();
                }
                foreach (var pick in Application.OpenForms.OfType<Calranex.Unity.Connection.COBRASImport.FrmSelectObjectFromConnection>().Where(f => f.Visible).ToList())
                {
                    Find<TextBox>(pick, "textSearchString").Text = PickSearch;
                    Click(pick, "buttonFind");
                    var grid = Find<DataGridView>(pick, "dataGridView1");
                    if (grid.Rows.Count > 0) grid.CurrentCell = grid.Rows[0].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                    Click(pick, grid.Rows.Count > 0 ? "buttonOK" : "buttonCancel");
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

        /// <summary>Chooses all a choose page offers: adds every object its list offers, ticks every key map and setting.</summary>
        public static void ChooseAll(Form pPage)
        {
            (pPage.Controls.Find("buttonAddRowsToGrid", true).FirstOrDefault() as Button)?.PerformClick();
            foreach (var list in pPage.Controls.Find("checkedListBoxKeyMaps", true).OfType<CheckedListBox>())
                for (var i = 0; i < list.Items.Count; i++) list.SetItemChecked(i, true);
            if (pPage is Calranex.Unity.Connection.COBRASImport.FormChooseConfigurationSettings) Find<CheckBox>(pPage, "checkSelectAll").Checked = true;
        }

        /// <summary>Double-clicks a row of a page's grid, as a user does to map it by hand.</summary>
        public static void DoubleClickRow(Form pPage, int pRow) =>
            pPage.GetType().GetMethod("DataGridView_CellDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(pPage, new object[] { Find<DataGridView>(pPage, "dataGridView"), new DataGridViewCellEventArgs(0, pRow) });

        /// <summary>How many rows of a conflict page are still in conflict.</summary>
        public static int CountConflicts(Form pPage) =>
            pPage.Controls.Find("dataGridView", true).OfType<DataGridView>().SelectMany(g => g.Rows.Cast<DataGridViewRow>())
                .Count(r => r.Cells.Cast<DataGridViewCell>().Any(c => "Conflict".Equals(c.Value?.ToString())));

        /// <summary>
        /// On a conflict page, resolves every row left in conflict by creating the object anew
        /// under another name and extension (the page's own Create new choice and Save button).
        /// </summary>
        public static int ResolveConflictsByCreatingNew(Form pPage)
        {
            var grid = pPage.Controls.Find("dataGridView", true).OfType<DataGridView>().FirstOrDefault();
            var createNew = pPage.Controls.Find("radioStateCreateNew", true).OfType<RadioButton>().FirstOrDefault();
            if (grid == null || createNew == null) return 0;
            var resolved = 0;
            DataGridViewRow row;
            while (resolved < 20 && (row = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Cells.Cast<DataGridViewCell>().Any(c => "Conflict".Equals(c.Value?.ToString())))) != null)
            {
                grid.CurrentCell = row.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                createNew.Checked = true;
                foreach (var name in new[] { "textNewDisplayName", "textNewAlias" })
                    foreach (var box in pPage.Controls.Find(name, true).OfType<TextBox>())
                        box.Text = box.Text + " restored " + resolved;
                foreach (var box in pPage.Controls.Find("textNewExtension", true).OfType<TextBox>().Where(b => b.Enabled))
                    box.Text = "98" + resolved + "0";
                Click(pPage, "buttonSave");
                resolved++;
            }
            return resolved;
        }

        public static T Find<T>(Form pForm, string pName) where T : Control => (T)pForm.Controls.Find(pName, true).Single();

        public static void Click(Form pForm, string pName) => Find<Button>(pForm, pName).PerformClick();

        public void Dispose() => _timer.Dispose();
    }
}
