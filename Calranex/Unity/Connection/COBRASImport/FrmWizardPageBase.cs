using System;
using System.Drawing;
using System.Windows.Forms;

using Calranex.Utility;


namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FrmWizardPageBase : Form
    {
        #region Properties
        /// <summary>
        /// tenant object
        /// </summary>
        public RestoreHelpers.Tenant oTenant;

        /// <summary>
        /// Form that launches when you hit the Next button
        /// </summary>
        public Form FormNext { get; set; }

        /// <summary>
        /// Form that launches when you hit the Prev button
        /// </summary>
        public Form FormPrev { get; set; }
        #endregion

        #region Contructors

        public FrmWizardPageBase() : base()
        {
            this.InitializeComponent();
            // Double buffering keeps the header gradient and the manual relayout in Resize from
            // flickering while the window is resized.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Copies this page's bounds onto the previous page, so stepping back looks like one window
        /// changing content.
        /// </summary>
        public virtual void ButtonPrevious_Click(object sender, EventArgs e)
        {
            FormPrev.Left = this.Left;
            FormPrev.Top = this.Top;
            FormPrev.Width = this.Width;
            FormPrev.Height = this.Height;
            FormPrev.Show();
            this.Hide();
        }

        public void ButtonNext_Click(object sender, EventArgs e)
        {
            if (!OKToProceed())
            {
                return;
            }
            // A form that has not been shown ignores Location unless StartPosition is Manual.
            FormNext.StartPosition = FormStartPosition.Manual;
            FormNext.Location = new System.Drawing.Point(this.Left, this.Top);
            FormNext.Width = this.Width;
            FormNext.Height = this.Height;

            //for some reason this doesn't do anything on FormChooseHandlers.FormClosing method, so we're using this instead
            if ((FormNext.Name == "FormChooseHandlers") && (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase))
            {
                //check to see if we're restoring a subscriber
                if (FormChooseSubscribers.Default.IsAtLeastOneSubscriberSelectedForRestore())
                    FormChooseSubscribers.Default.CheckVideoServiceEntry();
            }

            // The next page is shown before this one hides, so a wizard window stays on screen
            // during the switch.
            FormNext.Show();
            this.Hide();
        }

        public virtual void ButtonExit_Click(object sender, EventArgs e)
        {
            // True asks the user to confirm first, and declining keeps the application running.
            GlobalItems.FinalExit(true, this);
        }

        public void ButtonHelp_Click(object sender, EventArgs e)
        {
            GlobalItems.OpenHelpFile();
        }

        /// <summary>
        /// default to true, but overriden per conditions in individual forms
        /// </summary>
        public virtual bool OKToProceed()
        {
            return true;
        }

        public void FrmWizardPageBase_FormClosed(object sender, FormClosedEventArgs e)
        {
            // There is no prompt here because the window is already closing. Closing any page ends
            // the whole program.
            GlobalItems.FinalExit(false, this);
        }

        public void FrmWizardPageBase_Resize(object sender, EventArgs e)
        {
            // Left -2, width +5 and top +4 push the panel's 3D border just past the client edges.
            // With the designer's 693 by 402 client area, the panel is 698 wide and its top is 402
            // - 56 + 4 = 350. A page that scrolls (the conflict pages) has it at the bottom of its
            // scrolled area.
            this.panelSharedButtons.Left = -2;
            this.panelSharedButtons.Width = this.ClientSize.Width + 5;
            this.panelSharedButtons.Height = 56;
            this.panelSharedButtons.Top = this.DisplayRectangle.Bottom - this.panelSharedButtons.Height + 4;
            
            this.pictureCalranexLogo.Top = 0;
            this.pictureCalranexLogo.Left = this.Size.Width - this.pictureCalranexLogo.Size.Width - 9;
            this.pictureCalranexLogo.Height = 52;

            this.panelGradient.Top = 0;
            this.panelGradient.Left = 0;
            this.panelGradient.Width = this.Size.Width - this.pictureCalranexLogo.Size.Width - 9;
            this.panelGradient.Height = 52;
            this.panelGradient.Invalidate();

            // Right margin equals the left margin plus 10. With Left 12 on a 700-wide form: 700 -
            // 12 - 12 - 10 = 666.
            labelPageDescription.Width = this.Width - labelPageDescription.Left - labelPageDescription.Left - 10;
        }
        private void PanelGradient_Paint(object sender, PaintEventArgs e)
        {
            // The brush spans the whole form rather than the panel, so the panel paints only the
            // left part of a blend that reaches white at the form's right edge.
            Rectangle obrushrect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);

            using (Brush gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                            obrushrect,
                            System.Drawing.Color.DodgerBlue,
                            System.Drawing.Color.White,
                            System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
            {
                e.Graphics.FillRectangle(gradientBrush, obrushrect);
            }

        }

        #endregion

        #region FrmWizardPageBase_Load
        private void FrmWizardPageBase_Load(object sender, EventArgs e)
        {
            try
            {
                //setup form title and button titles on load (shared layout for all form)
                this.Text = WizardControls.GetWizardPageTitle(this.Name);
                this.labelTitle.Text = WizardControls.GetWizardPageLabel(this.Name);
                this.labelPageDescription.Text = WizardControls.GetWizardPageDescription(this.Name);
                if (String.IsNullOrEmpty(this.labelPageDescription.Text))
                {
                    this.labelPageDescription.Visible = false;
                }


                // Neighbours are looked up by this form's Name. A null result marks the first or
                // last page and disables that button, so the click handlers never see a null form.
                FormNext = WizardControls.GetNextPageInWizard(this.Name);
                FormPrev = WizardControls.GetPreviousPageInWizard(this.Name);
                if (FormPrev == null)
                {
                    buttonPrevious.Enabled = false;
                }
                if (FormNext == null)
                {
                    buttonNext.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("(error) in FrmWizardPageBase_Load:" + ex, true, true, false, false, false, false, false);
                Logger.FlushLogging();
            }
        }
        #endregion

        private void buttonAbout_Click(object sender, EventArgs e)
        {
            GlobalItems.LaunchAboutBox();
        }


    }
}
