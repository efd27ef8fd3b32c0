using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;

#region using packages
using System.Linq;

using Calranex.Utility;
using Calranex.Unity.Connection.COBRASImport.RestoreHelpers;

#endregion

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// Process-wide state shared by every wizard page: the servers, the restore mode, the
    /// command-line switches, and exit and help handling.
    /// </summary>
    public static class GlobalItems
    {
        #region Setup Variables
        private static bool _userCancelationRequested;

        /// <summary>
        /// Created up front so FinalExit can read its database connection without a null check on
        /// the server. The target stays null until it is assigned elsewhere.
        /// </summary>
        internal static ConnectionServer CurrentConnectionServer = new ConnectionServer();

        internal static ConnectionServer TargetConnectionServer = null;

        internal static List<string> CliArguments { get; set; }
        /// <summary>
        /// Milliseconds that UserCancelationRequested sleeps on each read.
        /// </summary>
        internal static int SleepTime = 1;
        private static readonly object CancelLock = new object();

        internal static COBRASRestoreType RestoreMode = COBRASRestoreType.Briefcase;

        /// <summary>
        /// this is being used instead of a log file for failed users during a Tenant Import to Tenant backup operation
        /// </summary>
        internal static LoggingEx FailedUserCsvOutput = new LoggingEx("");

        /// <summary>
        /// Get the proper destination Connection server to upload messages to - current or Tenant only if we're doing an actual 'Migration'
        /// </summary>
        internal static ConnectionServer DestinationConnectionServer
        {
            get
            {
                // Only the connection-to-connection hot mode writes to the target. Every other
                // mode, tenant modes included, uses the current server. In that hot mode this
                // returns null until TargetConnectionServer is assigned.
                if (RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                    return TargetConnectionServer;
                else
                    return CurrentConnectionServer;
            }
        }
        #endregion

        #region Setings/switches/CLI
        /// <summary>
        /// Gets/sets whether the user has requested to cancel.  Uses the lock to manage the syncronized access.
        /// </summary>
        internal static bool UserCancelationRequested
        {
            get
            {
                lock (CancelLock)
                {
                    // Each read sleeps while holding the lock. A loop that polls this flag
                    // therefore gives up SleepTime milliseconds per pass, and a setter waits for
                    // any read in progress.
                    Thread.Sleep(SleepTime);
                    return _userCancelationRequested;
                }
            }
            set
            {
                lock (CancelLock)
                {
                    _userCancelationRequested = value;
                }
            }
        }

        /// <summary>
        /// restore routing rules to the target?
        /// </summary>
        internal static bool RestoreRoutingRules { get; private set; }

        /// <summary>
        /// In large migration batches, some users might have entangled text notification that hits them at exactly the same time a message is arriving - this will break the migration process
        /// this switch controlls whether Briefcase Import will attempt to disable all users SMS and SMTP devices that are enabled during message restore and then restore their status after
        /// the restore operation is complete.
        /// Some customers have seen issues with this and it's causing a lockup condition when put into production
        /// </summary>
        internal static bool DisableNotificationDevicesDuringRestore { get; private set; }

        internal static bool SpeedDialogMode { get; private set; }

        /// <summary>
        /// People running COBRAS Briefcase for large migrations don't want to provide their password for every server they're talking to
        /// the switch will cause Import Briefcase to use a single admin account user/pass to talk to all servers it has to communicate with
        /// for this process (this is NOT for production as the passwords are saved in a TEXT file!
        /// </summary>
        internal static bool ShareLoginInfo { get; private set; }

        /// <summary>
        /// this will cause all handlers to be postpended w/ '_FWD' or '_DIR' - this was from a time when we couldn't restore the true second level status of these objects
        /// but now they are restored properly, its less important - run it on large migrations and you can tell the two apart when listed in Save Reports.  Only affects the
        /// database and not a live connection target though
        /// </summary>
        internal static bool PostPendRoutingRuleNames { get; private set; }

        /// <summary>
        /// let users pause after each email, so that Briefcase doesn't send too many to it simultaneously in the scale case
        /// </summary>
        internal static bool PauseAfterEmailSend { get; private set; }

        /// <summary>
        /// let users pause after each wav, so that Briefcase doesn't send too many to it simultaneously in the scale case
        /// we can put this back when we put the threading WAV logic into GUI as well
        /// </summary>
        internal static bool PauseAfterWavUpload { get; private set; }

        /// <summary>
        /// if we're running from a non Unity server, but it's on the net, in linux mode, we need to force hot mode
        /// </summary>
        internal static bool ForceHotMode { get; private set; }

        /// <summary>
        /// don't allow 'real' hot mode migrations
        /// </summary>
        internal static bool ForceBriefcase { get; private set; }

        /// <summary>
        /// run this against old (9X and before) restores to correct session bad issues
        /// </summary>
        internal static bool SkipVersionCheck { get; private set; }

        /// <summary>
        /// customer usecase to only allow recorded greetings to be put back after neubulous unity guid change - don't write any other data
        /// </summary>
        internal static bool ForExistingHandlersAndUsersOnlyRestoreStreams { get; private set; }

        /// <summary>
        /// this is the defalt user that Briefcase will try nad look for as a replacement owner for things during OBR deletion (only in hot mode and this option)
        /// </summary>
        internal static string DefaultReplacementUserAlias { get; private set; }

        /// <summary>
        /// attempt to change recorded greetings and user voice names into MULAW format to upload to Connection instead of the somewhat weird PCM WAV files 
        /// the backup tool puts on the users.  Especially is on 7X, this format tends ot trip up toCustom Recording (this should be unnecessary for 8X backups)
        /// </summary>
        internal static bool ConvertAllStreamFiles { get; private set; }

        /// <summary>
        /// there are occasions where mailboxes big enough that the count of messages will not be exact (since so many of them
        /// are out of date on calculated counters - e.g. message age not being purged - no way to make sure this stuff all gets cleaned,
        /// so skip the check but note in the log they did so
        /// </summary>
        internal static bool SkipHotModeMessageCountCheck { get; private set; }

        /// <summary>
        /// in rare cases, e.g. a RT dedicated subscriber minus the surbanet, connection creates a user send download color
        /// no password, then trys to download password during a directory download and gets guru - b01 - this is easier than to fix this issue
        /// going forward, and only happens on 9 X to 10 X as the pw is included in the NDB object during a user backup
        /// </summary>
        internal static bool SkipGuiPasswordRestore { get; private set; }

        /// <summary>
        /// this CLI forces COBRAS import not to test HTTP/SMTP/IMAP connectivity at the end of login - 
        /// used only for testing when there's no SMTP/LDAP/IMAP connection for an external source to test (e.g. a set of WAV files)
        /// WILL NOT ALLOW NORMAL CONNECTIONS TO RUN WELL, SO IT'S NOT PARTICULARLY USEFUL IF YOU DON'T NEED IT
        /// </summary>
        internal static bool SkipConnectivityTests { get; private set; }


        #endregion

        #region CLI Functions
        /// <summary>
        /// Gets the Command Line Arguments.
        /// </summary>
        /// <returns>The command line arguments.</returns>
        public static string GetCliStrings()
        {
            // Besides building the text, this sets each recognised switch, so every flag stays
            // false until it runs. Matching ignores case but needs the exact name with its leading
            // slash. Unknown arguments are logged and skipped, and a repeated switch adds its line
            // again. No arguments give an empty string. CliArguments must already be set, as Main
            // does before any form opens.
            StringBuilder myCliStrings = new StringBuilder();

            foreach (string oArg in GlobalItems.CliArguments)
            {
                switch (oArg.ToLower())
                {
                    case "/disablenotificationdevicesduringrestore":
                        GlobalItems.DisableNotificationDevicesDuringRestore = true;
                        myCliStrings.AppendLine("/DisableNotificationDevicesDuringRestore - All notification devices will be disabled during message restore and enabled again once restore is complete.");
                        break;

                    case "/speeddialogs":
                        GlobalItems.SpeedDialogMode = true;
                        myCliStrings.AppendLine(@"/SpeedDialogs is being used - all dialogs that have a presumed match for confirmation will be skipped instead of waiting for user to hit next as usual.");
                        break;

                    case "/sharelogininfo":
                        GlobalItems.ShareLoginInfo = true;
                        myCliStrings.AppendLine(@"/ShareLoginInfo is being used - all login information for all Connection servers will be shared among all users of this tool regardless of if they're using seperate Windows login accounts.");
                        break;

                    case "/skiphotmodemessagecountcheck":
                        GlobalItems.SkipHotModeMessageCountCheck = true;
                        myCliStrings.AppendLine(@"/SkipHotModeMessageCountCheck - the verification that the number of messages in the source mailbox matches the count in the target before deleting the source user when migrating.  THIS IS A DANGEROUS OPTION AND SHOULD ONLY BE USED IN VERY SPECIFIC CASES!");
                        break;

                    case "/skipguipasswordrestore":
                        GlobalItems.SkipGuiPasswordRestore = true;
                        myCliStrings.AppendLine(@"/SkipGuiPasswordRestore - COBRAS Import will not tyr and restore GUI passwords for users during import.");
                        break;

                    case "/skipconnectivitytests":
                        GlobalItems.SkipConnectivityTests = true;
                        myCliStrings.AppendLine(@"/SkipConnectivityTests - COBRAS will not check HTTP/SMTP/IMAP connectivity status before starting - used only for testing.");
                        break;

                    case "/restoreroutingrules":
                        GlobalItems.RestoreRoutingRules = true;
                        myCliStrings.AppendLine(@"/RestoreRoutingRules - routing rules from the backup will be presented in the wizard for import.");
                        break;

                    case "/postpendroutingrulenames":
                        GlobalItems.PostPendRoutingRuleNames = true;
                        myCliStrings.AppendLine(@"/PostPendRoutingRuleNames - all routing rules will have '_fwd' or '_dir' tacked onto their display names for forwarded or direct during import.");
                        break;

                    case "/pauseafteremailsend":
                        GlobalItems.PauseAfterEmailSend = true;
                        myCliStrings.AppendLine(@"/PauseAfterEmailSend - COBRAS will stop and wait for the command to continue after each email is sent to Connection.");
                        break;

                    case "/pauseafterwavupload":
                        GlobalItems.PauseAfterWavUpload = true;
                        myCliStrings.AppendLine(@"/PauseAfterWAVUpload - COBRAS will stop and wait for the command to continue after each WAV file is uploaded to Connection.");
                        break;

                    case "/forcehotmode":
                        GlobalItems.ForceHotMode = true;
                        myCliStrings.AppendLine(@"/ForceHotMode - COBRAS Import will attempt to initiate hot mode even if it's not running on a valid Unity server.  Internal only.");
                        break;

                    case "/debug":
                        // This switch sets the shared logger rather than a property of this class.
                        Logger.DebugMode = true;
                        myCliStrings.AppendLine(@"/Debug - COBRAS Import will log additional data to the output log file.");
                        break;

                    case "/forcebriefcase":
                        GlobalItems.ForceBriefcase = true;
                        myCliStrings.AppendLine(@"/ForceBriefcase - COBRAS Import will come up in briefcase mode even if it's running on a networked Unity server that supports hot mode.");
                        break;

                    case "/convertallstreamfiles":
                        GlobalItems.ConvertAllStreamFiles = true;
                        myCliStrings.AppendLine(@"/ConvertAllStreamFiles - will attempt to covnert all greetings and voice names restored into G711 MuLaw before uploading to Connection.");
                        break;

                    case "/skipvercheck":
                        GlobalItems.SkipVersionCheck = true;
                        myCliStrings.AppendLine(@"/SkipVerCheck - no version checking enforcement will be done.  Restores using this option are flagged in the database and will NOT be supported by TAC unless they are involved with the restore and have directed its use.");
                        break;

                    case "/forexistinghandlersandusersonlyrestorestreams":
                        GlobalItems.ForExistingHandlersAndUsersOnlyRestoreStreams = true;
                        myCliStrings.AppendLine(@"/ForExistingHandlersAndUsersOnlyRestoreStreams - no other data other than recorded greetings will be restored for existing users and handlers. ");
                        break;

                    case "/defaultreplacementuseralias":
                        GlobalItems.DefaultReplacementUserAlias = "";
                        if (String.IsNullOrEmpty(GlobalItems.DefaultReplacementUserAlias))
                        {
                            myCliStrings.AppendLine(@"/DefaultReplacementUserAlias - the user with this alias (if found) will be pre populated as the replacement user when deleting subscribers on the source Connection server during hot mode migrations.");
                        }
                        else
                        {
                            myCliStrings.AppendLine(@"/DefaultReplacementUserAlias with invalid alias construction - this CLI option will not be in effect.");
                        }
                        break;

                    default:
                        Logger.Log("(error) invalid CLI encountered in GetCliStrings on GlobalItems.cs:" + oArg, true, true, false, false, false, false, false);
                        break;

                }
            }
            return myCliStrings.ToString();
        }
        #endregion

        internal static void FinalExit(bool pAskToExit, Form pCallingForm = null)
        {
            // Declining the prompt returns to the calling page with nothing saved or closed.
            if (pAskToExit && System.Windows.Forms.MessageBox.Show("Are you sure you want to exit?", "Exit application?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            if (pCallingForm != null)
            {
                // Window bounds are saved only when a form is passed.
                Properties.Settings.Default.PosX = pCallingForm.Left;
                Properties.Settings.Default.PosY = pCallingForm.Top;
                Properties.Settings.Default.SizeH = pCallingForm.Height;
                Properties.Settings.Default.SizeW = pCallingForm.Width;
                Properties.Settings.Default.Save();
            }
            Logger.StopLogging();
            if (CurrentConnectionServer.CxnDbConnection != null)
            {
                CurrentConnectionServer.CxnDbConnection.Close();
                CurrentConnectionServer.CxnDbConnection.Dispose();

                // The settings database is closed only when the Connection database connection
                // existed.
                Utility.SettingsAccessDatabaseFunctions.CloseDatabase();
            }
            try
            {
                // Mono keeps closed message boxes as owned forms; left to the finalizer after exit, they fail.
                foreach (var form in Application.OpenForms.Cast<Form>().ToList()) foreach (var owned in form.OwnedForms) owned.Dispose();
                FormMain.Default.Dispose();
                // Environment.Exit ends the process with code 0 at once, so nothing after this
                // call runs.
                Environment.Exit(0);
            }
            catch { }
        }

        /// <summary>
        /// user has is at least one user to restore?
        /// </summary>
        /// <returns></returns>
        public static bool IsAtLeastOneObjectSetForRestore()
        {
            // Returns at the first page with a selection, so later pages are not queried. The
            // result does not depend on the order of the checks, only how many run.
            if (FormChooseSubscribers.Default.IsAtLeastOneItemSelectedForRestore())
                return true;
            if (FormChooseUsersWithoutMailboxes.Default.IsAtLeastOneItemSelectedForRestore())
                return true;
            if (FormChooseHandlers.Default.IsAtLeastOneItemSelectedForRestore())
                return true;
            if (FormChooseInterviewers.Default.IsAtLeastOneItemSelectedForRestore())
                return true;
            if (FormChooseDirectoryHandlers.Default.IsAtLeastOneItemSelectedForRestore())
                return true;

            if (FormChooseConfigurationSettings.Default.IsAtLeastOneItemSelectedForRestore())
                return true;

            if (FormChooseSchedules.Default.IsAtLeastOneItemSelectedForRestore())
                return true;
            if (FormChooseDistributionLists.Default.IsAtLeastOneItemSelectedForRestore())
                return true;
            if (FormChoosePostGreetingRecordings.Default.IsAtLeastOneItemSelectedForRestore())
                return true;
            if (FormChooseCustomKeyMaps.Default.GetSelectedKeyMaps().Count > 0)
                return true;
            if (FormChooseRoutingRules.Default.IsAtLeastOneItemSelectedForRestore())
                return true;

            return false;
        }

        /// <summary>
        /// Filled by GetQureyForTenantPartition in StandalonetoTenantBackup mode.
        /// TenantModeBackupToTenantSystem reads it there and expects it to be set already.
        /// </summary>
        internal static string CurrentTenantObjectId;
        /// <summary>
        /// get the admin web page URL for the given Connection object type
        /// </summary>
        /// <param name="pObjectType"></param>
        /// <param name="pObjectId"></param>
        /// <param name="pServer"></param>
        /// <returns></returns>
        public static string GetCucaUrlForObject(ConnectionServer pServer, UnityObjectType pObjectType, string pObjectId)
        {
            Logger.LogMethodEntry("GetCucaUrlForObject", "GlobalItems");

            string myUrl = String.Format("https://{0}:8443/cuadmin/", pServer.DatabaseServerName);
            switch (pObjectType)
            {
                case UnityObjectType.Schedules:
                    myUrl += "schedule.do?op=read&objectId=";
                    break;
                case UnityObjectType.HolidaySchedule:
                    myUrl += "schedule.do?op=readHoliday&objectId=";
                    break;
                case UnityObjectType.InterviewHandler:
                    myUrl += "interview-handler.do?op=read&objectId=";
                    break;
                case UnityObjectType.NameLookupHandler:
                    myUrl += "directory-handler.do?op=read&objectId=";
                    break;
                case UnityObjectType.Subscriber:
                // Subscriber and User open the same admin page.
                case UnityObjectType.User:
                    myUrl += "user.do?op=read&objectId=";
                    break;
                case UnityObjectType.CallHandler:
                    myUrl += "callhandler.do?op=read&objectId=";
                    break;
                case UnityObjectType.DistributionList:
                    myUrl += "distributionlist.do?op=read&objectId=";
                    break;
                case UnityObjectType.RoutingRule:
                    myUrl += "routing-rule.do?op=read&objectId=";
                    break;
                case UnityObjectType.PostGreetingRecording:
                    myUrl += "post-greeting-recording.do?op=read&objectId=";
                    break;
                default:
                    Logger.Log("(error) unknown object type encountered in GetCucaUrlForObject on GlobalItems:" + pObjectId, true, true, false, false, false, false, false);
                    // Unknown types return an empty string rather than a partial link, so callers
                    // must check for it.
                    return "";

            }
            return (myUrl + pObjectId);
        }

        internal static bool IsTenantInSharedMode = false;
        internal static string SharedTenantTargetMediaSwitchObjectId = string.Empty;
        internal static string CurrentTenantPartitionObjectId = string.Empty;
        /// <summary>
        /// Returns empty for non-tenant modes and when the tenant lookup fails. Otherwise it
        /// returns a subquery in parentheses that yields the tenant's partition object id, ready to
        /// embed in a larger query. The version is checked on the current server while the lookup
        /// runs on the destination server; in tenant modes these are the same.
        /// </summary>
        public static string GetQureyForTenantPartition()
        {
            string query = string.Empty;
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2))
                {
                    //COBRAS requires the Source and Target tenants to have same partition objectID.
                    //Getting Tenant ObjectId using the backup Alias for upload operation
                    if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                    {
                        // The tenant named by the backup's alias must already exist on the target,
                        // because source and target tenants must share a partition object id. This
                        // first query runs immediately; only the one built after it is returned.
                        query = "SELECT objectid FROM vw_tenant where alias='" + EscapeSqlLiteral(DirectoryBackupDatabaseFunctions.TenantAlias) + "'";
                        string tenantObjId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(query, false);
                        if (String.IsNullOrEmpty(tenantObjId))
                        {
                            Logger.Log("(error) not able to get tenant objectid in GetQureyForTenantPartition on GlobalItems.cs", true, true, false, false, false, false, false);
                            return String.Empty;
                        }
                        else
                        {
                            // Kept for later calls, which take the other branch in
                            // TenantModeBackupToTenantSystem and read it directly.
                            GlobalItems.CurrentTenantObjectId = tenantObjId;
                        }
                        query = "(SELECT attributeobjectid FROM vw_tenantattributemapping where tenantObjectId='" + EscapeSqlLiteral(tenantObjId) + "' AND attributetype=0)";
                    }
                    else
                    {
                        query = "(SELECT attributeobjectid FROM vw_tenantattributemapping where tenantObjectId='" + EscapeSqlLiteral(GlobalItems.CurrentTenantObjectId) + "' AND attributetype=0)";
                    }
                }
                else
                {
                    // Before 10.5.2, the partition is read from vw_tenant by alias alone.
                    query = "(SELECT attributeobjectid FROM vw_tenant where alias='" + EscapeSqlLiteral(DirectoryBackupDatabaseFunctions.TenantAlias) + "' AND attributetype=0)";
                }

            }
            return query;
        }

        /// <summary>
        /// doubles single quotes so a value can sit safely inside a quoted SQL literal
        /// </summary>
        private static string EscapeSqlLiteral(string pValue)
        {
            // Doubles each single quote so the value stays one SQL literal: O'Brien becomes
            // O''Brien. Null passes through unchanged.
            if (pValue == null)
            {
                return null;
            }
            return pValue.Replace("'", "''");
        }

        /// <summary>
        /// Opens a document (the log, the report, the help page) with the program registered for
        /// its type. Mono cannot hand a document to that program itself, so there xdg-open does,
        /// given the path with this system's separators.
        /// </summary>
        internal static System.Diagnostics.Process OpenDocument(string pPath)
        {
            return Type.GetType("Mono.Runtime") == null
                ? System.Diagnostics.Process.Start(pPath)
                : System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdg-open", "\"" + pPath.Replace('\\', Path.DirectorySeparatorChar) + "\"") { UseShellExecute = false });
        }

        /// <summary>
        /// Launch the help file.
        /// </summary>
        internal static void OpenHelpFile()
        {
            // The path is the executable's folder plus Help\COBRAS.htm. OpenDocument opens it
            // with whatever program is registered for .htm files.
            string myHelpPath = System.IO.Directory.GetParent(System.Windows.Forms.Application.ExecutablePath) + @"\Help\COBRAS.htm";

            // Checking existence first gives a plain message for a missing file. The catches below
            // cover a file that exists but fails to launch.
            if (File.Exists(myHelpPath))
            {
                try
                {
                    System.Diagnostics.Process myProcess = OpenDocument(myHelpPath);
                }
                catch (FileNotFoundException)
                {
                    System.Windows.Forms.MessageBox.Show("Error launching help file, file not found: " + myHelpPath);
                }
                catch (ObjectDisposedException ode)
                {
                    System.Windows.Forms.MessageBox.Show("Error launching help file, object disposed: " + ode.Message);
                }
                catch (System.ComponentModel.Win32Exception w32)
                {
                    System.Windows.Forms.MessageBox.Show("Error launching help file, Win32Exception: " + w32.Message);
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show("Error launching help file: " + e.Message);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Help file not found under install directory");
            }
        }
        public static void LaunchAboutBox()
        {
            // Shown modally, and disposed when the dialog closes.
            using (AboutBox newAboutBox = new AboutBox())
            {
                newAboutBox.ShowDialog();
            }
        }

    }

}
