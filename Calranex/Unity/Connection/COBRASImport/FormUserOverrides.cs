/*
 * A wizard page that lets the user override individual per-user settings, each paired with an
 * "Override default" checkbox. Ticking a pair's override box enables its value control, which the
 * designer creates disabled. OKToProceed turns each pair into a nullable property: null when not
 * overridden, otherwise the chosen value. When shown, the page skips itself if
 * FormChooseSubscribers.Default reports nothing selected.
 */
using System;

using System.Windows.Forms;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormUserOverrides : FrmWizardPageBase
    {
        #region Default Instance

        /// <summary>
        /// Shared instance built lazily by Default and reset to null when that form closes.
        /// </summary>
        private static FormUserOverrides _defaultInstance;

        /// <summary>
        /// Provides access to a default instance of the Form. 
        /// </summary>
        public static FormUserOverrides Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormUserOverrides();
                    // Without this handler, Default would keep handing back the form after it had
                    // been closed.
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        /// <summary>
        /// Makes sure _defaultInstance is cleared when the form is closed.
        /// </summary>
        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// A null in any of these properties means its override box was unchecked and the default
        /// stands. They stay null until OKToProceed assigns them.
        /// </summary>
        public bool? SetForSelfEnrollmentAtNextLogin { get; private set; }
        public bool? ListInDirectory { get; private set; }
        public bool? SendNonDeliveryReceiptsOnFailedMessageDelivery { get; private set; }
        public bool? SkipPasswordWhenCallingFromKnownExtension { get; private set; }
        public bool? UserCannotChangePhonePassword { get; private set; }
        public bool? UserMustChangePhonePasswordAtNextLogin { get; private set; }
        public bool? PhonePasswordDoesNotExpire { get; private set; }
        public int? MaximumMessageLength { get; private set; }
        public bool? IgnoreMailstoreMap{ get; private set; }

        #endregion

        public FormUserOverrides()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Always returns true, so this page never blocks navigation.
        /// </summary>
        public override bool OKToProceed()
        {
            UserCannotChangePhonePassword = chkOverrideCantChangePW.Checked ? chkCantChangePW.Checked : (bool?) null;
            SetForSelfEnrollmentAtNextLogin = chkOverrideSetForSelfEnrollment.Checked ? chkSetForSelfEnrollment.Checked : (bool?) null;
            ListInDirectory = chkOverrideListInDirectory.Checked ? chkListInDirectory.Checked : (bool?) null;
            SendNonDeliveryReceiptsOnFailedMessageDelivery = chkOverrideSendNDRs.Checked ? chkSendNDRs.Checked : (bool?) null;
            SkipPasswordWhenCallingFromKnownExtension = chkOverrideSkipPWFromKnownExtension.Checked ? chkSkipPWFromKnownExtension.Checked : (bool?) null;
            UserMustChangePhonePasswordAtNextLogin = chkOverrideMustChangePW.Checked ? chkMustChangePW.Checked : (bool?) null;
            PhonePasswordDoesNotExpire = chkOverridePWDoesNotExpire.Checked ? chkPWDoesNotExpire.Checked : (bool?) null;
            // The designer bounds numMaxMsgLength to 1 through 1200, so the cast to int stays in
            // range. For example, an entry of 300 yields 300, and an unticked override yields
            // null.
            MaximumMessageLength = chkOverrideMaxMsgLength.Checked ? (int) numMaxMsgLength.Value : (int?) null;
            IgnoreMailstoreMap = chkOverrideMailstoreMap.Checked ? chkIgnoreMailstoreMap.Checked : (bool?) null;
            
            return true;
        }

        private void FormUserOverrides_Load(object sender, EventArgs e)
        {
            Calranex.Utility.Logger.Log("Entering FormUserOverrides");
        }

        #region Enable/disable enclosed controls

        /// <summary>
        /// Each handler copies an override box's Checked state onto its value control's Enabled
        /// state. Both start off, unchecked and disabled, so they stay in step.
        /// </summary>
        private void ChkOverrideSetForSelfEnrollment_CheckedChanged(object sender, EventArgs e)
        {
            chkSetForSelfEnrollment.Enabled = chkOverrideSetForSelfEnrollment.Checked;
        }

        private void ChkOverrideListInDirectory_CheckedChanged(object sender, EventArgs e)
        {
            chkListInDirectory.Enabled = chkOverrideListInDirectory.Checked;
        }

        private void ChkOverrideSendNdRs_CheckedChanged(object sender, EventArgs e)
        {
            chkSendNDRs.Enabled = chkOverrideSendNDRs.Checked;
        }

        private void ChkOverrideSkipPwFromKnownExtension_CheckedChanged(object sender, EventArgs e)
        {
            chkSkipPWFromKnownExtension.Enabled = chkOverrideSkipPWFromKnownExtension.Checked;
        }

        private void ChkOverrideCantChangePw_CheckedChanged(object sender, EventArgs e)
        {
            chkCantChangePW.Enabled = chkOverrideCantChangePW.Checked;
        }

        private void ChkOverrideMustChangePw_CheckedChanged(object sender, EventArgs e)
        {
            chkMustChangePW.Enabled = chkOverrideMustChangePW.Checked;
        }

        private void ChkOverridePwDoesNotExpire_CheckedChanged(object sender, EventArgs e)
        {
            chkPWDoesNotExpire.Enabled = chkOverridePWDoesNotExpire.Checked;
        }

        /// <summary>
        /// The number box and both of its labels follow the single override box together.
        /// </summary>
        private void ChkOverrideMaxMsgLength_CheckedChanged(object sender, EventArgs e)
        {
            numMaxMsgLength.Enabled = chkOverrideMaxMsgLength.Checked;
            lblMaxMsgLength.Enabled = chkOverrideMaxMsgLength.Checked;
            lblMaxMsgLength2.Enabled = chkOverrideMaxMsgLength.Checked;
        }

        private void ChkOverrideMailstoreMap_CheckedChanged(object sender, EventArgs e)
        {
            chkIgnoreMailstoreMap.Enabled = chkOverrideMailstoreMap.Checked;
        }
        #endregion


        private void FormUserOverrides_Shown(object sender, EventArgs e)
        {
            //if there are no subscribers then skip this page
            if (!FormChooseSubscribers.Default.IsAtLeastOneItemSelectedForRestore())
            {
                // Calls the Next button handler directly, as though the user clicked it, so the
                // page is passed over.
                ButtonNext_Click(this, new EventArgs());
            }
        }
    }
}
