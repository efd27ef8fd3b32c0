/*
 * Runs the last wizard page of a restore. It collects the message-restore options, checks that the
 * target server can be reached, then runs every restore stage on the UI thread and shows progress
 * as it goes. ButtonStartImport_Click checks IMAP, SMTP and WAV upload access and builds the
 * shared VoiceMessages and RecordedStreams helpers, then calls MainRestoreEntryPoint. That method
 * creates objects in first passes, fills in cross-references in second passes, and then drains the
 * stream and mailbox upload queues. Cancelling is cooperative: the Cancel button sets
 * GlobalItems.UserCancelationRequested, and CheckForUserCancel, called between stages, pumps
 * messages so that click can run, then ends the import through ExitImportProcess.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Calranex.Utility;
using Calranex.Unity.Connection.COBRASImport.RestoreHelpers;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormImportObjects : FrmWizardPageBase
    {
        /// <summary>
        /// Backing field for Default. It is null until first use and again after the form closes.
        /// </summary>
        private static FormImportObjects _defaultInstance;
        /// <summary>
        /// Lazily created shared instance of the page. Other pages reach it through this property,
        /// so a closed form is rebuilt on the next access rather than reused after disposal.
        /// </summary>
        public static FormImportObjects Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormImportObjects();
                    // The handler is static, so it clears the shared field no matter which
                    // instance closed.
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        /// <summary>
        /// Has the same signature as UpdateObjectRestoreStatus, so that method can marshal itself
        /// onto the UI thread through Control.Invoke.
        /// </summary>
        public delegate void UpdateObjectRestoreStatusDelegate(String pObjectName, int pCurrentObjectCount,
                                                               int pTotalObjectCount);

        #region CONSTANTS

        /// <summary>
        /// Denominator of the stage label. The message stage and the exit message both pass this
        /// value, so the label ends at "[20 of 20]".
        /// </summary>
        private const int TotalStageCount = 20;

        #endregion

        #region MEMBERS

        /// <summary>
        /// Set when MainRestoreEntryPoint starts. ExitImportProcess uses it for the elapsed-time
        /// log line and as the cutoff for the after-import report.
        /// </summary>
        private DateTime _startImportTime;

        /// <summary>
        /// Created only when voice messages are selected and the connectivity checks pass.
        /// ExitImportProcess disposes it and sets it to null; Dispose releases it if it is still
        /// set.
        /// </summary>
        private VoiceMessages _voiceMessages;

        /// <summary>
        /// Created on every start attempt, before the WAV upload test. MainRestoreEntryPoint relies
        /// on it being non-null when it reaches the stream upload stage.
        /// </summary>
        private RecordedStreams _recordedStreams;

        /// <summary>
        /// Set only when the password typed in the secure-message dialog passes
        /// IsSecureMessagePasswordValid.
        /// </summary>
        private String _secureMessagePw;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Reset to false on load and at each start.
        /// </summary>
        public bool RestoreCanceled { get; set; }

        #endregion

        #region CONSTRUCTOR, FORM SETUP and FORM EVENTS

        /// <summary>
        ///   Constructor
        /// </summary>
        public FormImportObjects()
        {
            // Builds the controls, menu and timer from the designer part. Saved settings are
            // applied later, in the Load event.
            InitializeComponent();
        }

        /// <summary>
        ///   Event fired when the form is loaded
        /// </summary>
        private void FormImportObjects_Load(object sender, EventArgs e)
        {
            // The two true flags are passed to every progress log line on this page.
            Logger.Log("Entering FormImportObjects", true, true);
            RestoreCanceled = false;

            // Grab the location, height and width from the settings file
            Left = Properties.Settings.Default.PosX < 1 ? Left : Properties.Settings.Default.PosX;
            // A stored value below 1 means no saved value, so the designer value is kept. For
            // example, a PosY of 0 leaves Top unchanged.
            Top = Properties.Settings.Default.PosY < 1 ? Top : Properties.Settings.Default.PosY;
            Width = Properties.Settings.Default.SizeW < 1 ? Width : Properties.Settings.Default.SizeW;
            Height = Properties.Settings.Default.SizeH < 1 ? Height : Properties.Settings.Default.SizeH;

            // Sets the priority menu checks from the saved ExecutionPriority before the user can
            // open the Options menu.
            LoadSettings();

            //redirect our output to the textbox on this form
            Logger.AttachRichTextEditControl(txtLogOutput);
        }

        /// <summary>
        ///   Event fired when the forms visibility is modified
        /// </summary>
        private void FormImportObjects_VisibleChanged(object sender, EventArgs e)
        {
            // The Cancel button is enabled only while a restore is running. Its state therefore
            // decides whether the page reopens unlocked or stays locked mid-import.
            AdjustUserInputControls(!buttonCancelImport.Enabled);
        }

        #endregion

        #region BUTTONS

        /// <summary>
        /// Keeps the duplicate and secure options consistent with the voice-message option.
        /// AdjustUserInputControls calls this directly, because changing Enabled does not raise
        /// CheckedChanged.
        /// </summary>
        private void ChkIncludeVoiceMessages_CheckedChanged(object sender, EventArgs e)
        {
            // When voice messages cannot be chosen, both dependent boxes are disabled but keep
            // their checked state.
            if (!chkIncludeVoiceMessages.Enabled)
            {
                chkAllowDuplicateMessages.Enabled = false;
                chkIncludeSecureMessages.Enabled = false;
                return;
            }

            // Disabled first, so it stays off unless the version check below turns it back on.
            chkAllowDuplicateMessages.Enabled = false;

            //if we are restoring voice messages - let the user know about the new secure message support
            if (chkIncludeVoiceMessages.Checked)
            {
                // The five-part version check gates the duplicate-message option on the
                // destination server version.
                if (GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(8, 6, 0, 20, 0))
                    chkAllowDuplicateMessages.Enabled = true;

                // The secure option is offered only if the backup holds at least one secure
                // message. Otherwise it is also unchecked, so a stale check cannot reach the
                // restore.
                if (DirectoryBackupDatabaseFunctions.AreAnyMessagesMarkedSecure())
                {
                    chkIncludeSecureMessages.Enabled = true;
                }
                else
                {
                    chkIncludeSecureMessages.Enabled = false;
                    chkIncludeSecureMessages.Checked = false;
                }
            }
            else
            {
                // Unchecking voice messages clears and disables both dependent options, so neither
                // is passed to VoiceMessages.
                chkIncludeSecureMessages.Enabled = false;
                chkAllowDuplicateMessages.Enabled = false;
                chkIncludeSecureMessages.Checked = false;
                chkAllowDuplicateMessages.Checked = false;
            }
        }

        /// <summary>
        /// Runs the pre-restore checks in order: secure-message confirmation, IMAP, VoiceMessages
        /// construction, SMTP, greeting archive, then the WAV upload test. Every failure path calls
        /// AdjustUserInputControls(true) and returns before MainRestoreEntryPoint.
        /// </summary>
        private void ButtonStartImport_Click(object sender, EventArgs e)
        {
            Logger.Log("Starting restore process - pre restore checks", true, true);
            RestoreCanceled = false;
            // Locks the page while the checks run, so the button cannot be pressed a second time.
            AdjustUserInputControls(false);

            if (chkIncludeSecureMessages.Enabled && !chkIncludeSecureMessages.Checked)
            {
                // Cancel in the dialog unlocks the page so the user can tick the secure option; OK
                // continues without secure messages.
                if (
                    MessageBox.Show(
                        @"You have selected to restore messages and at least one message in your backup contains a secure (encrypted) message.  However you have not selected to restore secure messages.  If you continue the restore will skip all secure messages in your backup.  Press OK to continue and skip secure messages, press Cancel to select the option and provide credentials to unencrypt these secure messages during restore.",
                        "Confirm Selection", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                    DialogResult.Cancel)
                {
                    AdjustUserInputControls(true);
                    return;
                }
            }

            if (chkIncludeVoiceMessages.Checked)
            {
                Logger.Log("    Checking for voice message connectivity for mail restore.", true, true);
                // IMAP access to the server's mail store is checked first; the check logs its own error.
                if (!ImapCheck.CanConnectViaImap(chkIncludeSecureMessages.Checked, GlobalItems.DestinationConnectionServer))
                {
                    AdjustUserInputControls(true);
                    return;
                }
                try
                {
                    // Takes the message backup connection strings, the secure and duplicate
                    // choices, and the global pause and notification-device settings. A
                    // constructor exception is logged, and the import stops here.
                    _voiceMessages = new VoiceMessages(GlobalItems.DestinationConnectionServer,
                                                      DirectoryBackupDatabaseFunctions.
                                                          GetListOfMessageBackupConnectionStrings(),
                                                      chkIncludeSecureMessages.Checked, chkAllowDuplicateMessages.Checked,
                                                      DirectoryBackupDatabaseFunctions.SecureMessagePassword,
                                                      GlobalItems.PauseAfterEmailSend, GlobalItems.DisableNotificationDevicesDuringRestore);
                }
                catch (Exception ex)
                {
                    Logger.Log("(error) failed initalizing the voice messages restore class in ButtonStartImport_Click:" + ex + ".  Messages cannot be restored until this is resolved.", true, true, false, false, true);
                    AdjustUserInputControls(true);
                    return;
                }

                // LastError is logged for the maintainer, while the message box shows only the
                // general advice.
                if (!_voiceMessages.CanSendSmtpMessageToConnection())
                {
                    AdjustUserInputControls(true);

                    Logger.Log("Messages are selected for restore, however the account you are logged in as failed to allow COBRAS to attach to the Connection system using SMTP.  Either unselect the option to restore messages or ensure the SMTP functionality is working correctly on the server and that port 25 is not being blocked and try again. Error=" + _voiceMessages.LastError, true, true);
                    MessageBox.Show(
                        @"Messages are selected for restore, however the account you are logged in as failed to allow COBRAS to attach to the Connection system using SMTP.  Either unselect the option to restore messages or ensure the SMTP functionality is working correctly on the server and that port 25 is not being blocked and try again.",
                        @"SMTP Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    AdjustUserInputControls(true);
                    return;
                }

                Logger.Log("    SMTP connection test passed - proceeding with import");
            }

            Logger.Log("    Checking for stream file connectivity for WAV file restores.", true, true);
            string pError;
            FileArchiveHelper fileArchiveHelper = null;
            // The greeting archive is optional. With no path, or if construction throws,
            // RecordedStreams receives a null helper.
            if (!String.IsNullOrEmpty(DirectoryBackupDatabaseFunctions.PathToGreetingZipArchive))
            {
                try
                {
                    fileArchiveHelper = new FileArchiveHelper(DirectoryBackupDatabaseFunctions.PathToGreetingZipArchive,
                                                        "");
                }
                catch (Exception ex)
                {
                    fileArchiveHelper = null;
                    Logger.Log("(error) creating FileArchiveHelper class in FormImportObjects:" + ex);
                }
            }

            // UpdateObjectRestoreStatus is passed as the progress callback. The same instance
            // later uploads every queued stream.
            _recordedStreams = new RecordedStreams(GlobalItems.DestinationConnectionServer, UpdateObjectRestoreStatus, fileArchiveHelper);
            // SkipConnectivityTests bypasses only this WAV test; the IMAP and SMTP checks above
            // still run when messages are selected.
            if (
                !GlobalItems.SkipConnectivityTests &&
                !_recordedStreams.CanUploadWavFile(out pError))
            {
                Logger.Log("Unable to upload test WAV file to target Connection server. Make sure that you turn off web proxies and ensure that HTTP traffic on port 80 and 443 to the Connection server is not being blocked by a virus scanner or a firewall.  Error=" + pError, true, true);
                AdjustUserInputControls(true);
                return;
            }

            // Runs the whole restore synchronously on the UI thread. The page stays responsive
            // only through the DoEvents calls in the progress and cancel helpers.
            MainRestoreEntryPoint();
        }

        /// <summary>
        ///   Event fired when the "Cancel" button is pressed.  This only terminates the process if the user pressed OK on the warning message.
        /// </summary>
        private void ButtonCancelImport_Click(object sender, EventArgs e)
        {
            // Choosing Cancel in this dialog leaves the import running and the flag untouched.
            if (
                MessageBox.Show(
                    "Are you sure you want to cancel the current import?  OK to stop import, Cancel to continue.",
                    "Cancel Import?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
            {
                return;
            }

            Logger.Log("*** User Canceled Import Process ***", true, true);

            //toggle this variable
            GlobalItems.UserCancelationRequested = true;

            //disable the cancel button
            buttonCancelImport.Enabled = false;

            //shutdown our queue processing functions cleanly if necessary
            if (_recordedStreams != null) _recordedStreams.TerminateProcessingStreamsQueue();
            // Both queues are told to stop here, because the main loop may be waiting on either
            // processing task.
            if (_voiceMessages != null) _voiceMessages.TerminateProcessingMailboxesQueue();

            // Lets pending UI messages run before control returns to the restore loop that is
            // pumping messages.
            Application.DoEvents();
            Thread.Sleep(1);
        }

        private void ButtonOptions_Click(object sender, EventArgs e)
        {
            // Opens the options menu at the cursor rather than next to the button.
            contextMenuStrip.Show(Control.MousePosition);
        }

        /// <summary>
        /// The three priority handlers make the items act as a single choice. CheckOnClick is not
        /// set on them, so each handler sets all three explicitly.
        /// </summary>
        private void MenuPriorityHigh_Click(object sender, EventArgs e)
        {
            menuPriorityHigh.Checked = true;
            menuPriorityMedium.Checked = false;
            menuPriorityLow.Checked = false;
        }

        private void MenuPriorityMedium_Click(object sender, EventArgs e)
        {
            menuPriorityHigh.Checked = false;
            menuPriorityMedium.Checked = true;
            menuPriorityLow.Checked = false;
        }

        private void MenuPriorityLow_Click(object sender, EventArgs e)
        {
            menuPriorityHigh.Checked = false;
            menuPriorityMedium.Checked = false;
            menuPriorityLow.Checked = true;
        }

        /// <summary>
        /// Saves the current window bounds as well as the priority. Debug Mode is not part of the
        /// saved settings.
        /// </summary>
        private void MenuSaveSettings_Click(object sender, EventArgs e)
        {
            SaveSettings();
            MessageBox.Show("Settings saved.");
        }

        /// <summary>
        /// Checking the box asks for the backup's secure-message password; unchecking does nothing
        /// here.
        /// </summary>
        private void ChkIncludeSecureMessages_CheckedChanged(object sender, EventArgs e)
        {
            if (chkIncludeSecureMessages.Checked)
            {
                using (FormGatherSecureMessagePassword formSecureMessageGetPassword = new FormGatherSecureMessagePassword())
                {
                    if (formSecureMessageGetPassword.ShowDialog() == DialogResult.Cancel)
                    {
                        // Unchecking raises this handler again with Checked false, which returns
                        // without showing a dialog.
                        chkIncludeSecureMessages.Checked = false;
                        return;
                    }

                      // The password is kept only if it matches the one used when the backup was
                      // made. Otherwise the user is told and the option is cleared.
                      if (DirectoryBackupDatabaseFunctions.IsSecureMessagePasswordValid(formSecureMessageGetPassword.SecureMessagePassword))
                          _secureMessagePw = formSecureMessageGetPassword.SecureMessagePassword;
                      else
                      {
                            MessageBox.Show(
                            "Password entered does not match the password used to backup secure messages.");
                          chkIncludeSecureMessages.Checked = false;
                      }
                }
            }
        }

        /// <summary>
        /// The designer sets the interval to 420000 ms, so this runs every 7 minutes while enabled.
        /// It executes two named stored procedures on the destination server.
        /// </summary>
        private void TimerLargeDbOperations_Tick(object sender, EventArgs e)
        {
            try
            {
                var dbCx = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
                dbCx.StartNewCommand("csp_grammarcompilepause", true);
                var fetchResult = dbCx.ExecuteProc();

                // Each procedure's failure is logged separately, so a failure of the first still
                // lets the second run.
                if (!fetchResult.Successful)
                {
                    Logger.Log("(error) executing grammar proc in TimerLargeDbOperations_Tick:" + fetchResult);
                }

                dbCx.StartNewCommand("csp_networkreplicationpause", true);
                fetchResult = dbCx.ExecuteProc();

                if (!fetchResult.Successful)
                {
                    Logger.Log("(error) executing network proc in TimerLargeDbOperations_Tick:" + fetchResult);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are caught and only logged, so a database error does not stop the
                // timer from ticking again.
                Logger.Log("(warning) db error returned from TimerLargeDbOperations_Tick:" + ex);
            }
        }

        #endregion

        #region RESTORE HELPER FUNCTIONS

        /// <summary>
        /// Enables or disables the wizard buttons and message options together. pImportComplete is
        /// used only by ExitImportProcess: input stays locked, but Exit is re-enabled and the
        /// cursor reset.
        /// </summary>
        private void AdjustUserInputControls(bool pAllowUserInput, bool pImportComplete=false)
        {
            buttonExit.Enabled = pAllowUserInput;
            buttonPrevious.Enabled = pAllowUserInput;
            buttonStartImport.Enabled = pAllowUserInput;
            buttonHelp.Enabled = pAllowUserInput;
            buttonOptions.Enabled = pAllowUserInput;

            // Cancel is always disabled here. Only MainRestoreEntryPoint enables it, once the
            // restore actually begins.
            buttonCancelImport.Enabled = false;
            // The non-short-circuit & evaluates all three terms. Voice messages are selectable
            // only when input is allowed, the backup has messages and at least one subscriber is
            // chosen.
            chkIncludeVoiceMessages.Enabled = pAllowUserInput & DirectoryBackupDatabaseFunctions.AreMessagesAvailableForRestore() & FormChooseSubscribers.Default.IsAtLeastOneItemSelectedForRestore();
            // Called directly so the duplicate and secure boxes follow the new Enabled state.
            ChkIncludeVoiceMessages_CheckedChanged(null, new EventArgs());
            if (pImportComplete)
            {
                buttonExit.Enabled = true;
                Cursor = Cursors.Default;
            }
            else
            {
                Cursor = pAllowUserInput ? Cursors.Default : Cursors.WaitCursor;
            }
        }

        /// <summary>
        /// Runs each restore stage in dependency order. First passes create objects; second passes
        /// add references between them once all exist. A stage with nothing selected is skipped and
        /// leaves its helper null, which also skips its second pass. CheckForUserCancel follows
        /// most stages; when it returns true, ExitImportProcess has already run, so the method
        /// returns at once.
        /// </summary>
        private void MainRestoreEntryPoint()
        {
            Logger.Log("Starting import");
            Logger.Log("Target Connection server=" + GlobalItems.DestinationConnectionServer.DatabaseServerName, true, true);
            _startImportTime = DateTime.Now;

            //turn on debug mode if necessary
            Logger.DebugMode = menuDebugMode.Checked;

            //set the isolation level of the target connection server to READ UNCOMITTED because we won't be interacting with people.
            GlobalItems.DestinationConnectionServer.DatabaseFunctions.SetLockMode();

            //for hot mode copy - set the read mode to committed since we are 
            //editing the source server again - no 'dumb' workstations and we don't want to get partial data
            if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                GlobalItems.CurrentConnectionServer.DatabaseFunctions.SetLockMode();

            //clear the error table
            DirectoryBackupDatabaseFunctions.ClearProblemReportDatabase();
            // Cleared before the header so the final summary counts only this run's errors and
            // warnings.
            Logger.ClearErrorAndWarningCounts();
            Logger.Log("**********", false, true);
            Logger.Log("STARTING IMPORT PROCESS", false, true);
            Logger.Log("**********", false, true);

            var importSubscriberCount = DirectoryBackupDatabaseFunctions.GetCount("Select COUNT(*) FROM Subscribers WHERE Selected<>0");
            // With 10 or more selected subscribers, the timer is enabled and fired once now,
            // because a WinForms timer first ticks only after a full interval.
            if (importSubscriberCount > 9)
            {
                Logger.Log("    Enabling large DB operations disable timer", true, true);
                timerLargeDbOperations.Enabled = true;
                TimerLargeDbOperations_Tick(this, new EventArgs());
            }

            //make sure we have our messages hooked to this screen while restoring
            Logger.AttachRichTextEditControl(txtLogOutput);

            //get OUR priority
            if (menuPriorityHigh.Checked)
            {
                Logger.Log("    Running at high priority", true, true);
                // SleepTime is 1 for high, 5 for medium and 10 for low. Medium is the fallback
                // when neither high nor low is checked.
                GlobalItems.SleepTime = 1;
            }
            else if (menuPriorityLow.Checked)
            {
                Logger.Log("    Running at low priority", true, true);
                GlobalItems.SleepTime = 10;
            }
            else
            {
                Logger.Log("    Running at medium priority", true, true);
                GlobalItems.SleepTime = 5;
            }

            //write import properties to the log so that we know what the chosen settings were going into this process.
            Logger.AttachErrorWarningInfoCallbackMethod(DirectoryBackupDatabaseFunctions.AddProblemReportRecord);

            // From here on, each error, warning or info entry is also sent to
            // AddProblemReportRecord, which feeds the after-import report.
            DumpImportPropertiesToLog();

            //set large db operation pause at the start of processing
            GlobalItems.DestinationConnectionServer.LargeDbOperationPause(GlobalItems.RestoreMode == COBRASRestoreType.Briefcase);

            //enable cancel button
            buttonCancelImport.Enabled = true;

            //check and restore licensing data
            LicensingData.RestoreLicenseData();

            //restore schedule and holiday data - independant of handlers/users
            UpdateRestoreStageStatus("Schedules", 1);
            // Schedules and holidays come first because they do not depend on handlers or users.
            // Holidays are restored only when chosen on the schedules page.
            using (Schedules im = new Schedules(UpdateObjectRestoreStatus))
            {
                if (FormChooseSchedules.Default.RestoreHolidayData)
                {
                    im.RestoreHolidays_Cuc();
                }
                im.RestoreSchedules();
            }

            if (CheckForUserCancel()) return;

            //restore call handlers except call action rules - needed for objects that reference handlers (public lists)
            UpdateRestoreStageStatus("First Pass Call Handlers", 2);
            // Created when handlers or subscribers are selected, because subscriber restores may
            // need handlers. The same instance is passed to Users and gets the second pass later.
            CallHandlers pImportedWinningCallHandlers = null;
            // The non-short-circuit | calls both selection checks.
            if (FormChooseHandlers.Default.IsAtLeastOneItemSelectedForRestore() |
                FormChooseSubscribers.Default.IsAtLeastOneItemSelectedForRestore())//need to restore hidden "follow me" rules handlers
            {
                pImportedWinningCallHandlers = new CallHandlers(UpdateObjectRestoreStatus, _recordedStreams);
                pImportedWinningCallHandlers.FirstPassCallHandlerCreation();
                if (CheckForUserCancel()) return;
            }

            //restore subscribers - except users with mailboxes for handlers that reference them
            UpdateRestoreStageStatus("First Pass Subscribers", 3);
            // Shared by the subscriber and user-without-mailbox stages. Whichever stage runs first
            // creates it.
            Users importUsersWithDigitalMailboxes = null;
            // Skipped in hot mode, where users are moved by CxnHotMode.MigrateUsers in the
            // second-pass block instead.
            if (GlobalItems.RestoreMode != COBRASRestoreType.HotModeConnectionToConnection &&
                FormChooseSubscribers.Default.IsAtLeastOneItemSelectedForRestore())
            {
                importUsersWithDigitalMailboxes = new Users(UpdateObjectRestoreStatus, _recordedStreams, _voiceMessages, pImportedWinningCallHandlers,
                                                            chkRestoreONLYMessagesForExistingUsers.Checked);
                importUsersWithDigitalMailboxes.FirstPassSubscriberCreation();
                if (CheckForUserCancel()) return;
            }

            //restore users without mailboxes - digital networking only
            UpdateRestoreStageStatus("First Pass Users Without Mailboxes", 4);
            if (FormChooseUsersWithoutMailboxes.Default.IsAtLeastOneItemSelectedForRestore())
            {
                // Built only if the subscriber stage did not already create it. The message-only
                // flag is false because these users have no mailboxes.
                if (importUsersWithDigitalMailboxes == null)
                    importUsersWithDigitalMailboxes = new Users(UpdateObjectRestoreStatus, _recordedStreams, _voiceMessages, pImportedWinningCallHandlers,
                                                      false);//no point in restoring messages here since only digital networking is a possibility so there will be no mailboxes
                importUsersWithDigitalMailboxes.FirstPassUserWithoutMailboxCreation();
                if (CheckForUserCancel()) return;
            }

            //restore public lists - currently,  we need to restore everything except type=0 public lists (the list of all users) to prevent bad things from happening on modification
            UpdateRestoreStageStatus("First Pass Public Distribution Lists", 5);
            // Kept for the membership update, which runs after all users and handlers exist.
            PublicDistributionLists pImportedPublicDistributionLists = null;
            if (FormChooseDistributionLists.Default.IsAtLeastOneItemSelectedForRestore())
            {
                pImportedPublicDistributionLists = new PublicDistributionLists(UpdateObjectRestoreStatus, _recordedStreams);
                pImportedPublicDistributionLists.FirstPassListCreation();
                if (CheckForUserCancel()) return;
            }

            //restore interviewers - needs to be restored before call actions on call handlers
            UpdateRestoreStageStatus("First Pass Interview Handler Creation", 6);
            // Interviewers are created before call actions are linked, and get their own second
            // pass later.
            Interviewers pImportedInterviewers = null;
            if (FormChooseInterviewers.Default.IsAtLeastOneItemSelectedForRestore())
            {
                pImportedInterviewers = new Interviewers(UpdateObjectRestoreStatus, _recordedStreams);
                pImportedInterviewers.FirstPassInterviewerCreation();
                if (CheckForUserCancel()) return;
            }

            //restore name lookup handlers (directory handlers)
            UpdateRestoreStageStatus("First Pass directory handler Creation", 7);
            NameLookupHandlers pImportedNameLookupHandlers = null;
            if (FormChooseDirectoryHandlers.Default.IsAtLeastOneItemSelectedForRestore())
            {
                pImportedNameLookupHandlers = new NameLookupHandlers(UpdateObjectRestoreStatus, _recordedStreams);
                pImportedNameLookupHandlers.FirstPassNameLookupHandlerCreation();
                if (CheckForUserCancel()) return;
            }

            //restore post greeting recordings
            UpdateRestoreStageStatus("Post Greeting Recording Restores", 8);
            // Done in a single pass, so no reference is kept.
            if (FormChoosePostGreetingRecordings.Default.IsAtLeastOneItemSelectedForRestore())
            {
                PostGreetingRecordings pImportedPostGreetingRecordings = new PostGreetingRecordings(UpdateObjectRestoreStatus, _recordedStreams);
                pImportedPostGreetingRecordings.RestorePostGreetingRecordings();
                if (CheckForUserCancel()) return;
            }

            //second pass import
            if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
            {
                // The stage numbers shown are fixed labels, not the order of execution. This stage
                // shows 10 even though it runs before stage 9.
                UpdateRestoreStageStatus("Migrating Subscribers", 10);
                CxnHotMode.MigrateUsers();
            }
            else if (importUsersWithDigitalMailboxes != null)
            {
                UpdateRestoreStageStatus("Subscriber Modification", 10);
                importUsersWithDigitalMailboxes.SecondPassSubscriberModification();
            }

            if (CheckForUserCancel()) return;


            // Call action links are added only now, after subscribers, lists, interviewers and
            // directory handlers exist to be referenced.
            if (pImportedWinningCallHandlers != null)
            {
                //add call action references - needs to be done after all subscribers and handlers are created
                UpdateRestoreStageStatus("Call Handler Modification", 9);
                pImportedWinningCallHandlers.SecondPassCallHandlerModification();
                if (CheckForUserCancel()) return;
            }

            // Runs only when the Users helper exists and the backup database revision is at least
            // 47. For example, revision 46 skips this stage.
            if (importUsersWithDigitalMailboxes != null &
                DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 47)//the app udpate script added in 7.1(2) - which is revision47
            {
                UpdateRestoreStageStatus("User Without Mailbox Moldification", 11);
                importUsersWithDigitalMailboxes.SecondPassUserWithoutMailboxModification();
            }


            if (pImportedPublicDistributionLists != null)
            {
                //add references to public list - can't have any circuits
                UpdateRestoreStageStatus("Public Distribution List Membership Update", 12);
                pImportedPublicDistributionLists.SecondPassPublicListModification();
                if (CheckForUserCancel()) return;
            }

            if (pImportedInterviewers != null)
            {
                //add interviewer call actions
                UpdateRestoreStageStatus("Interview Handler Modification", 13);
                pImportedInterviewers.SecondPassInterviewerModification();
                if (CheckForUserCancel()) return;
            }

            if (pImportedNameLookupHandlers != null)
            {
                //update call lookup handlers
                UpdateRestoreStageStatus("Directory Handler Modification", 14);
                pImportedNameLookupHandlers.SecondPassNameLookupHandlerModification();
                if (CheckForUserCancel()) return;
            }

            //7.0 and later for the remaining functions
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, true))
            {
                UpdateRestoreStageStatus("Alternate Names Import", 15);
                AlternateNames.RestoreAlternateNames();
                if (CheckForUserCancel()) return;
            }

            //custom key mappings
            if (FormChooseCustomKeyMaps.Default.GetSelectedKeyMaps().Count > 0)
            {
                UpdateRestoreStageStatus("Custom Key Mapping import", 16);
                using (CustomKeyMaps restoredKeyMaps =
                    new CustomKeyMaps(
                        FormChooseCustomKeyMaps.Default.GetSelectedKeyMaps()))
                {
                    restoredKeyMaps.RestoreCustomKeyMaps();
                }
                if (CheckForUserCancel()) return;
            }

            //restore configuration settings
            if (FormChooseConfigurationSettings.Default.IsAtLeastOneItemSelectedForRestore())
            {
                UpdateRestoreStageStatus("Configuration Settings Restore", 17);
                ConfigurationSettings.RestoreSettings(FormChooseConfigurationSettings.Default.GetSelectedSettings());
            }

            //only now restore the routing rules
            UpdateRestoreStageStatus("Routing Rule creation", 18);
            // Routing rules come last among the objects. Both passes run back to back because
            // every target they may reference already exists.
            if (FormChooseRoutingRules.Default.IsAtLeastOneItemSelectedForRestore())
            {
                RoutingRule pRestoredRoutingRule = new RoutingRule(UpdateObjectRestoreStatus, _recordedStreams);
                pRestoredRoutingRule.FirstPassRoutingRuleCreation();
                pRestoredRoutingRule.SecondPassRoutingRuleModification();
                if (CheckForUserCancel()) return;
            }

            UpdateRestoreStageStatus("Stream File Upload", 19);
            // Closes the stream queue to new entries before processing starts, so the task can
            // finish once the queue is empty.
            _recordedStreams.FinishedAddingNewStreamsToProcessingQueue();

            //clear the process monitor out one final time
            GlobalItems.CurrentConnectionServer.DatabaseFunctions.ClearProcMonitor(999);    

            _recordedStreams.StartProcessingStreamsQueue();

            // Waits for the upload task while pumping messages every 50 ms, so Cancel stays
            // clickable. A null task ends the wait at once.
            while (_recordedStreams.StreamProcessingTask != null && !_recordedStreams.StreamProcessingTask.IsCompleted)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }           

            UpdateRestoreStageStatus("Subscriber Message Import", TotalStageCount);
            // _voiceMessages is non-null only when messages were selected and the checks passed.
            if (_voiceMessages != null)
            {
                //update message store sizes first - this should make the upload wait for the mailstores to be ready
                UpdateMessageStoreStatisticsIfNecessary();
                _voiceMessages.FinishedAddingNewMailboxesToProcessingQueue();
                _voiceMessages.StartProcessingMailboxesQueue();

                // Polled the same way as the stream queue. Cancel's
                // TerminateProcessingMailboxesQueue is what can cut it short.
                while (!_voiceMessages.MailboxProcessingTask.IsCompleted)
                {
                    Thread.Sleep(50);
                    Application.DoEvents();
                }
            }

            //wrap things up
            ExitImportProcess(GlobalItems.UserCancelationRequested);
        }

        /// <summary>
        /// Refreshes statistics on each destination mail store before messages are uploaded, but
        /// only for larger restores.
        /// </summary>
        private void UpdateMessageStoreStatisticsIfNecessary()
        {
            Logger.LogMethodEntry("UpdateMessageStoreStatisticsIfNecessary", this);

            //if we are adding more than 10 messages, consider updating the statistics on each message store first so that
            //we get accurate counts
            string getMessageCountForRestoreSql = "Select COUNT(*) FROM Subscribers WHERE New<>0";
            var messageReceiverCount = DirectoryBackupDatabaseFunctions.GetCount(getMessageCountForRestoreSql);

            // Fewer than 10 subscribers flagged New skips the refresh. With 10 or more, every
            // store listed by vw_MailboxStoreMap is updated.
            if (messageReceiverCount < 10)
            {
                Logger.Log("    No message store statistics updates are necessary");
            }
            else
            {
                getMessageCountForRestoreSql = "SELECT MailDatabase FROM vw_MailboxStoreMap";
                DataTable mailstoreListDataTable;

                DbFetchResult readResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(getMessageCountForRestoreSql, out mailstoreListDataTable);

                // On a failed read the refresh is skipped, and the message upload still goes
                // ahead.
                if (!readResult.Successful || mailstoreListDataTable == null)
                {
                    Logger.Log("(error) fetching mailstores in UpdateMessageStoreStatisticsIfNecessary:" + readResult.ToString());
                    return;
                }

                foreach (DataRow dr in mailstoreListDataTable.Rows)
                {
                    GlobalItems.DestinationConnectionServer.UpdateStatisticsForMailstore(dr[0].ToString());
                }
            }
        }

        /// <summary>
        /// Polled between stages. Because the restore runs on the UI thread, DoEvents is what lets
        /// a pending Cancel click run and set the flag.
        /// </summary>
        private bool CheckForUserCancel()
        {
            Thread.Sleep(1);
            Application.DoEvents();
            if (GlobalItems.UserCancelationRequested)
            {
                // Finishes the import here, so callers must return at once rather than continue or
                // call ExitImportProcess again.
                ExitImportProcess(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shared by cancel and normal completion. It stops the timer, releases the queue helpers,
        /// logs the outcome, and offers to open the log and the issues report.
        /// </summary>
        private void ExitImportProcess(bool pExitEarly)
        {
            Logger.LogMethodEntry("ExitImportProcess", this);

            //disable the operations enhancing timer
            timerLargeDbOperations.Enabled = false;

            //check to see if any special closing functions need to be called to create fully populated log files
            if (_voiceMessages != null)
            {
                _voiceMessages.Dispose();
                _voiceMessages = null;
            }

            //let the second queue finish
            if (_recordedStreams != null) _recordedStreams.Dispose();

            // Captured before logging stops, and used afterwards to open the log.
            var pLogFile = Logger.CurrentLogFileName;

            var strExitMessage = pExitEarly ? "Import Canceled" : "Import Complete";

            // Stays empty on an early exit, which skips the report prompt below.
            string pPostImportReport = "";
            if (!pExitEarly)
            {
                // Measured from _startImportTime, which MainRestoreEntryPoint set.
                var elapsedTime = (DateTime.Now - _startImportTime);
                Logger.Log(@"Total import time=" + elapsedTime, true, true);

                //create post restore report
                pPostImportReport = DirectoryBackupDatabaseFunctions.GenerateAfterImportReport_Html(_startImportTime);
            }

            Logger.Log(strExitMessage, true, true);
            UpdateRestoreStageStatus(strExitMessage, TotalStageCount);

            //re-enabled controls
            AdjustUserInputControls(false, true);

            //close out the log file asap.
            Logger.StopLogging();

            //optionally launch log in notepad for the user
            if (
                MessageBox.Show(
                    string.Format(strExitMessage + " {0} error(s) and {1} warning(s) encountered.  View log file now?",
                                  Logger.ErrorCount, Logger.WarningCount), strExitMessage, MessageBoxButtons.YesNo) ==
                DialogResult.Yes)
            {
                GlobalItems.OpenDocument(pLogFile);
            }

            if (pPostImportReport.Length > 0)
            {
                // The report is offered only if the returned path names a file that exists.
                if (File.Exists(pPostImportReport))
                {
                    if (
                    MessageBox.Show(
                        string.Format(strExitMessage + "View the import issues report output now?",
                                      Logger.ErrorCount, Logger.WarningCount), strExitMessage, MessageBoxButtons.YesNo) ==
                    DialogResult.Yes)
                    {
                        GlobalItems.OpenDocument(pPostImportReport);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the backup version, object counts and CLI options at the start, so each log records
        /// the settings it ran with.
        /// </summary>
        private void DumpImportPropertiesToLog()
        {
            Logger.Log("",true,true);

            //Backed up application version - shows server type and version
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                Logger.Log(
                    "Backed up version being restored: Unity Connection: " +
                    DirectoryBackupDatabaseFunctions.BackedUpUnityVersion, false, true);
            else
                Logger.Log(
                    "Backed up version being restored: Unity: " +
                    DirectoryBackupDatabaseFunctions.BackedUpUnityVersion, false, true);

            // In hot mode the counts come from the target server labels; otherwise they come from
            // the backup labels on the main form.
            if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
            {
                Logger.Log(@"Target Connection user count:" + FormMain.Default.labelTargetServerUserCount.Text, false, true);
                Logger.Log(@"Target Connection call handler count:" + FormMain.Default.labelTargetServerHandlerCount.Text, false, true);
            }
            else
            {
                Logger.Log(@"Backed up user count:" + FormMain.Default.labelBackupUserCount.Text, false, true);
                Logger.Log(@"Backed up call handler count:" + FormMain.Default.labelBackupCallHandlerCount.Text, false, true);
            }

            Logger.Log(@"Source Connection user count:" + FormMain.Default.labelSourceServerUserCount.Text, false, true);
            Logger.Log(@"Source Connection call handler count:" + FormMain.Default.labelSourceServerHandlerCount.Text, false, true);

            DirectoryBackupDatabaseFunctions.LogBackupAdminInfo();

            //CLI options
            Logger.Log("", true, true);
            Logger.Log("CLI Options:");
            Logger.Log(GlobalItems.GetCliStrings(), false, true);
            Logger.Log("", true, true);
        }

        /// <summary>
        /// Progress callback handed to the restore helpers. When called from another thread, it
        /// re-invokes itself on the label's thread and returns.
        /// </summary>
        public void UpdateObjectRestoreStatus(String pObjectName, int pCurrentObjectCount, int pTotalObjectCount)
        {
            if (lblCurrentObject.InvokeRequired)
            {
                lblCurrentObject.Invoke(
                    new UpdateObjectRestoreStatusDelegate(UpdateObjectRestoreStatus),
                    new object[] { pObjectName, pCurrentObjectCount, pTotalObjectCount });
                return;
            }

            double pCompleteRatio = 0;
            // A total of 0 leaves the ratio at 0 rather than dividing by zero.
            if (pTotalObjectCount > 0)
            {
                pCompleteRatio = (double)pCurrentObjectCount / (double)pTotalObjectCount;
            }

            // Totals over 99 show a percentage; smaller totals show a count. For example, 50 of
            // 250 gives "[20.0% Complete] name", while 3 of 40 gives "[3 of 40] name".
            if (pTotalObjectCount > 99)
            {
                lblCurrentObject.Text = String.Format("[{0:0.0%} Complete] {1}", pCompleteRatio,
                                                      pObjectName);
            }
            else
            {
                lblCurrentObject.Text = String.Format("[{0} of {1}] {2}", pCurrentObjectCount,
                                                      pTotalObjectCount, pObjectName);
            }

            // Pumps messages so the label repaints and Cancel stays clickable during long stages.
            Application.DoEvents();
            Thread.Sleep(1);
        }

        /// <summary>
        /// Unlike UpdateObjectRestoreStatus, it does not marshal to the UI thread. Here it is
        /// called only from UI-thread code.
        /// </summary>
        public void UpdateRestoreStageStatus(String pStageName, int pCurrentStageNumber)
        {
            // For example, stage 3 shows "[3 of 20] First Pass Subscribers".
            lblCurrentStage.Text = String.Format("[{0} of {1}] {2}", pCurrentStageNumber,
                                                 TotalStageCount, pStageName);
            Application.DoEvents();
            Thread.Sleep(1);
            // Logs the same text shown in the label, so the log records each stage.
            Logger.Log(lblCurrentStage.Text, true, false);
        }

        #endregion

        #region MEMBERS

        private void LoadSettings()
        {
            menuPriorityLow.Checked = false;
            menuPriorityMedium.Checked = false;
            menuPriorityHigh.Checked = false;

            // Maps 0 to High and 1 to Medium; any other value, including unexpected ones, selects
            // Low.
            if (Properties.Settings.Default.ExecutionPriority == 0)
            {
                menuPriorityHigh.Checked = true;
            }
            else if (Properties.Settings.Default.ExecutionPriority == 1)
            {
                menuPriorityMedium.Checked = true;
            }
            else
            {
                menuPriorityLow.Checked = true;
            }
        }

        /// <summary>
        /// Writes the current window bounds, which FormImportObjects_Load reads back, and the
        /// priority as 0, 1 or 2, matching LoadSettings.
        /// </summary>
        private void SaveSettings()
        {
            // Copy window location to app settings
            Properties.Settings.Default.PosX = Left;
            Properties.Settings.Default.PosY = Top;
            Properties.Settings.Default.SizeH = Height;
            Properties.Settings.Default.SizeW = Width;

            if (menuPriorityHigh.Checked)
            {
                Properties.Settings.Default.ExecutionPriority = 0;
            }
            else if (menuPriorityMedium.Checked)
            {
                Properties.Settings.Default.ExecutionPriority = 1;
            }
            else
            {
                Properties.Settings.Default.ExecutionPriority = 2;
            }

            // Save settings
            Properties.Settings.Default.Save();
        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Releases the message helper if ExitImportProcess has not already disposed it and set
            // it to null.
            if (_voiceMessages != null)
                _voiceMessages.Dispose();

            base.Dispose(disposing);
        }
    }
}
