/*
 * Runs an empty wizard page that only logs when it loads. Default lazily creates one shared
 * instance, and the closed handler nulls it so a closed form is never handed out again.
 */
using System;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormRoutingRulePlacement : FrmWizardPageBase
    {
        private static FormRoutingRulePlacement _defaultInstance;

        /// <summary>
        /// Returns the existing instance or builds a new one and subscribes it to the reset
        /// handler.
        /// </summary>
        public static FormRoutingRulePlacement Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormRoutingRulePlacement();
                    _defaultInstance.FormClosed += defaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        public FormRoutingRulePlacement()
        {
            InitializeComponent();
        }


        private void FormRoutingRulePlacement_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormRoutingRulePlacement", true, true, false, false, false, false, false);
        }
    }
}
