/*
 * Builds a wizard page that offers the custom key map conversations, up to six, found in the
 * restore source as a checked list. On Load, backup-based restore modes read distinct conversation
 * names from the backup database and other modes read them from the current Connection server.
 * Each recognised name becomes a "Restore custom key map N" item. GetSelectedKeyMaps turns the
 * checked items back into ObjectDetails holding a zero-based map index and the conversation name,
 * so it depends on Load having filled the list with that exact text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormChooseCustomKeyMaps : FrmWizardPageBase
    {
        /// <summary>
        /// Same lazy shared instance as the other wizard pages: created on first access to Default
        /// and cleared when the form closes.
        /// </summary>
        private static FormChooseCustomKeyMaps _defaultInstance;

        private System.ComponentModel.IContainer components;
        private CheckedListBox checkedListBoxKeyMaps;

        public static FormChooseCustomKeyMaps Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormChooseCustomKeyMaps();
                    _defaultInstance.FormClosed += defaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }

        private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        public List<ObjectDetails> GetSelectedKeyMaps()
        {
            List<ObjectDetails> selectedItems = new List<ObjectDetails>();

            // The map's number in the item's text picks the conversation name: the list holds only
            // the maps the backup has. Map 1 gives submenu_alternate_custom, map 2 gives
            // submenu_alternate_custom1, and so on up to map 6.
            foreach (object checkedItem in this.checkedListBoxKeyMaps.CheckedItems)
            {
                ObjectDetails item = new ObjectDetails();
                // The fixed prefix is cut off to leave the number. For example, "Restore custom
                // key map 4" leaves "4", which gives ObjectId "3" and, below, DisplayName
                // submenu_alternate_custom3.
                item.ObjectId = (checkedItem.ToString().Substring("Restore custom key map ".Length).ToInt() - 1).ToString(); // the map's index; the conversation name goes into DisplayName
                switch (item.ObjectId)
                {
                    case "0":
                        item.DisplayName = "submenu_alternate_custom";
                        break;
                    case "1":
                        item.DisplayName = "submenu_alternate_custom1";
                        break;
                    case "2":
                        item.DisplayName = "submenu_alternate_custom2";
                        break;
                    case "3":
                        item.DisplayName = "submenu_alternate_custom3";
                        break;
                    case "4":
                        item.DisplayName = "submenu_alternate_custom4";
                        break;
                    case "5":
                        item.DisplayName = "submenu_alternate_custom5";
                        break;
                    // The item is still added to the result, with DisplayName left unset.
                    default:
                        Calranex.Utility.Logger.Log("(error) invalid custom key map name encountered in FormChooseCustomKeyMaps:", true, true, false, false, true);
                        break;

                }
                selectedItems.Add(item);
            }

            
            return selectedItems;
            }

        public FormChooseCustomKeyMaps()
        {
            InitializeComponent();
        }

        private void FormChooseCustomKeyMaps_Load(object sender, EventArgs e)
        {
            Calranex.Utility.Logger.Log("Entering FormChooseCustomKeyMaps", true, true);
            if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
            {
                // Only hot-mode copies replace the base page's title text. Other modes keep
                // whatever title the base class set.
                this.labelTitle.Text = "You can copy information about the custom key mapping conversations you have configured on the source Connection server.  You can choose to copy those mappings for any of the key map conversation you like, or all of them if you prefer.  Note, however, that the mappings on the target Connection server will be REPLACED with those mappings from the source for each custom map you choose to copy.  Any key maps you choose NOT to copy will not be touched.";
            }

            // Cleared first so a second Load does not duplicate entries.
            this.checkedListBoxKeyMaps.Items.Clear();
            DataTable pTable;

            // DISTINCT here to avoid repeated conversation names
            DbFetchResult result;
            // These modes read from the backup database, whose query has no name filter, so each
            // non-custom conversation name there falls to the default case and is logged. Other
            // modes query the current server's view, filtered to custom submenu names.
            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(
                    "SELECT DISTINCT ConversationName from CUC_KeyMapAction", out pTable, false);
            }
            else
            {
                result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(
                    "SELECT DISTINCT ConversationName from vw_KeyMapAction \r\n                                                                        WHERE ConversationName LIKE 'SubMenu_Alternate_Custom%'", out pTable, true);
            }

            // On failure the list stays empty, so the user has nothing to check.
            if (!result.Successful)
            {
                Calranex.Utility.Logger.Log("(error) Unable to get key mapping data on FormChooseCustomKeyMaps:" + result, true, true, false, false, true);
                return;
            }

            // we now need to dynamically add distinct key maps found for the key pressed.  It's quite possible that only key pressz 0 and 4 are set
            // so we need to build up the list dynamically and only add the ones present
            foreach (DataRow dRow in pTable.Rows)
            {
                // Lower-cased because the server query matches the mixed-case
                // 'SubMenu_Alternate_Custom%', while the cases here are lower-case. Items are
                // added unchecked, in the order the query returns them.
                switch (dRow["ConversationName"].ToString().ToLower())
                {
                    case "submenu_alternate_custom":
                        this.checkedListBoxKeyMaps.Items.Add("Restore custom key map 1");
                        break;
                    case "submenu_alternate_custom1":
                        this.checkedListBoxKeyMaps.Items.Add("Restore custom key map 2");
                        break;
                    case "submenu_alternate_custom2":
                        this.checkedListBoxKeyMaps.Items.Add("Restore custom key map 3");
                        break;
                    case "submenu_alternate_custom3":
                        this.checkedListBoxKeyMaps.Items.Add("Restore custom key map 4");
                        break;
                    case "submenu_alternate_custom4":
                        this.checkedListBoxKeyMaps.Items.Add("Restore custom key map 5");
                        break;
                    case "submenu_alternate_custom5":
                        this.checkedListBoxKeyMaps.Items.Add("Restore custom key map 6");
                        break;
                    default:
                        Calranex.Utility.Logger.Log("(error) invalid custom key map name encountered in FormChooseCustomKeyMaps:" + dRow["ConversationName"].ToString(), true, true, false, false, true);
                        // An unrecognised name is skipped, so custom maps listed after it are
                        // still offered.
                        break;

                }

            }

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
            this.checkedListBoxKeyMaps = new CheckedListBox();
            this.SuspendLayout();
            //
            // checkedListBoxKeyMaps
            //
            this.checkedListBoxKeyMaps.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.checkedListBoxKeyMaps.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.checkedListBoxKeyMaps.FormattingEnabled = true;
            this.checkedListBoxKeyMaps.Location = new Point(17, 159);
            this.checkedListBoxKeyMaps.Name = "checkedListBoxKeyMaps";
            this.checkedListBoxKeyMaps.Size = new Size(739, 327);
            this.checkedListBoxKeyMaps.TabIndex = 13;
            //
            // FormChooseCustomKeyMaps
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.ClientSize = new Size(768, 554);
            this.Controls.Add(this.checkedListBoxKeyMaps);
            this.Name = "FormChooseCustomKeyMaps";
            this.Text = "ERROR";
            this.Load += new EventHandler(this.FormChooseCustomKeyMaps_Load);
            this.Controls.SetChildIndex(this.checkedListBoxKeyMaps, 0);
            this.ResumeLayout(false);
        }
    }
}
