using Calranex.Utility;
using Chilkat;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Threading;
using IBM.Data.Informix;
using System.Threading.Tasks;
using StringBuilder = System.Text.StringBuilder;
using Task = System.Threading.Tasks.Task;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// VoiceMessages restores backed up voice messages by sending them to the Connection server over SMTP.
    /// The approach for COBRAS is to skip the directory check by using the inbox address present in the message headers.
    /// This also involves avoiding TLS for SMTP communication by allowing Anonymous connections via the SMTP routing tool.
    /// Notification devices of the users can optionally be disabled while their messages are restored.
    /// </summary>
    public class VoiceMessages : IDisposable
    {
        /// <summary>
        /// Reference to table for temporary files used to store messages while sending
        /// </summary>
        private ConcurrentQueue<string> _temporaryFilesAllocated;
        private ConcurrentQueue<string> _temporaryFoldersAllocated;

        #region variables
        /// <summary>
        /// Server to send messages to
        /// </summary>
        private ConnectionServer _connectionServer;

        /// <summary>
        /// Last error encountered, empty string if none
        /// </summary>
        public string LastError { get; private set; }

        /// <summary>
        /// Total messages sent to the server
        /// </summary>
        public int TotalMessagesSentToServer { get; private set; }

        /// <summary>
        /// Total messages that failed to send
        /// </summary>
        public int TotalFailedMessages { get; private set; }

        /// <summary>
        /// Path to the beep wav file
        /// </summary>
        public string PathToBeepFile { get; private set; }

        /// <summary>
        /// Pause the process after an email is sent to the server, so the test can see what was sent
        /// DEBUG ONLY - should be hidden from end user
        /// </summary>
        private bool _pauseAfterEmailSend;

        /// <summary>
        /// Multiple Connections restricts the number of messages that can be sent in a single SMTP session.  This variable allows us to chunk the messages
        /// into smaller sessions so we don't overrun the server
        /// </summary>
        private int _messageSetCount;

        /// <summary>
        /// Total messages processed (for display to user)
        /// </summary>
        private int _totalMessageCount;

        /// <summary>
        /// Keep track of how many mailboxes have been processed
        /// </summary>
        public int MailboxesProcessed { get; private set; }

        /// <summary>
        /// Queue of things we're going to process
        /// </summary>
        private BlockingCollection<MailboxTarget> _userMailboxesToProcess;

        /// <summary>
        /// Display number of mailboxes left to process
        /// </summary>
        public int MailboxesYetToBeProcessed { get { return _userMailboxesToProcess.Count; } }

        /// <summary>
        /// Chilkat library email client
        /// </summary>
        private MailMan _mailMan;

        /// <summary>
        /// List of paths to the message database files to be processed
        /// </summary>
        private List<string> _messageFileConnectionStrings;

        /// <summary>
        /// Flag to determine whether secure messages should be imported
        /// </summary>
        private bool _includeSecureMessages;

        /// <summary>
        /// Password to unencrypt secure message attachments
        /// </summary>
        private string _secureMessagePassword;

        /// <summary>
        /// Flag to allow duplicate messages when restoring messages from a Connection backup
        /// </summary>
        private bool _allowDuplicateMessages;

        /// <summary>
        /// Flag to set during import to allow message merging process to detect duplicate messages
        /// </summary>
        public bool AllowDuplicateMessages { get; set; }

        /// <summary>
        /// ZIP library used to unpack encrypted WAV files
        /// </summary>
        private Zip _zip = new Zip();

        /// <summary>
        /// Should the import disable all notification devices for users prior to restoring messages?
        /// </summary>
        private bool _disableNotificationDevices;

        /// <summary>
        /// Table of devices that were disabled during message import.  Re-enable these at the end of the import.
        /// </summary>
        private List<NotificationDeviceTarget> _disabledNotificationDeviceList = new List<NotificationDeviceTarget>();

        #endregion
        #region public methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pConnectionServer">Established Connection server the importer will use to send messages</param>
        /// <param name="pMessageFileConnectionStrings">List of paths to message database files to import</param>
        /// <param name="pIncludeSecureMessages">Flag whether to include secure messages in the import</param>
        /// <param name="pSecureMessagePassword">Password needed to decrypt secure WAV files</param>
        /// <param name="pPauseAfterEmailSend"></param>
        public VoiceMessages(ConnectionServer pConnectionServer, List<string> pMessageFileConnectionStrings,
                             bool pIncludeSecureMessages, bool pAllowDuplicateMessages, string pSecureMessagePassword = "", 
                             bool pPauseAfterEmailSend = false, bool pDisableNotificationDevices = false)
        {
            Logger.LogMethodEntry("VoiceMessages", this);
            if ((pConnectionServer == null) || (pConnectionServer.DatabaseConnectionStatus != ConnectionStatus.Connected))
            {
                throw new ArgumentException("(error) invalid Connection Server reference passed to VoiceMessages constructor");
            }

            if ((pMessageFileConnectionStrings == null) || (pMessageFileConnectionStrings.Count == 0))
            {
                throw new ArgumentException("(error) empty list of message database paths passed to VoiceMessages constructor");
            }

            // The zip component is unlocked before any state is set, so a failure here leaves no
            // half-built object.
            if (!_zip.UnlockComponent("CHILKAT_UNLOCK_CODE"))
            {
                throw new Exception("(error) ZIP library not registered properly in InitMessageConnection - unable to do message restore.  Try reinstalling COBRAS and trying again.");
            }

            _messageFileConnectionStrings = pMessageFileConnectionStrings;
            _connectionServer = pConnectionServer;
            TotalMessagesSentToServer = 0;
            // GetParent returns a DirectoryInfo whose ToString gives the folder path, so the
            // result is "<exe folder>\WavTools\beep.wav".
            PathToBeepFile = Directory.GetParent(Application.ExecutablePath) + @"\WavTools\beep.wav";
            if (!File.Exists(PathToBeepFile))
            {
                Logger.Log("(error) path to beep.wav file not found in VoiceMessages constructor:" + PathToBeepFile, true, true);
                // Returning early leaves the queues and _userMailboxesToProcess null, so later
                // calls such as AddUserToMailboxProcessingQueue or Dispose throw
                // NullReferenceException on this instance.
                return;
            }
            _pauseAfterEmailSend = pPauseAfterEmailSend;
            _includeSecureMessages = pIncludeSecureMessages;
            _secureMessagePassword = pSecureMessagePassword;
            _allowDuplicateMessages = pAllowDuplicateMessages;
            _disableNotificationDevices = pDisableNotificationDevices;
            _temporaryFilesAllocated = new ConcurrentQueue<string>();
            _temporaryFoldersAllocated = new ConcurrentQueue<string>();
            _userMailboxesToProcess = new BlockingCollection<MailboxTarget>();
            // Both the private flag and the public property start from the same argument; the
            // Connection restore path reads the field, the Unity path reads the property, so
            // changing the property after construction only affects Unity backups.
            AllowDuplicateMessages = pAllowDuplicateMessages;
        }

        /// <summary>
        /// Deconstuctor - close the SMTP connection if it's open, remove any temporary files
        /// </summary>
        public void Dispose()
        {
            // Devices are re-enabled first so users get notifications back even if file cleanup
            // below fails.
            ReEnableAllDisabledNotificationDevices();
            // Files and folders that still cannot be deleted stay in their queues; nothing retries
            // them after Dispose.
            RemoveAllTemporaryFilesInQueue();
            RemoveAllTemporaryFoldersInQueue();
            if (_mailMan != null)
            {
                try
                {
                    _mailMan.Dispose();
                }
                catch { }
            }
            if (_zip != null)
            {
                _zip.Dispose();
            }
        }

        /// <summary>
        /// Create a temporary file to be used while processing a single message set
        /// </summary>
        /// <param name="pExtension"></param>
        /// <returns></returns>
        private string AllocateNewTemporaryFile(string pExtension)
        {
            // Path.GetTempPath ends with a separator, so this gives "<temp>\<guid>.<ext>"; the
            // GUID keeps parallel allocations from colliding.
            string TemporaryTargetFilePath = string.Format("{0}{1}.{2}", Path.GetTempPath(), Guid.NewGuid().ToString(), pExtension);
            // Every allocated path is recorded even if the file is never created; the removal
            // methods skip paths that do not exist.
            _temporaryFilesAllocated.Enqueue(TemporaryTargetFilePath);
            return TemporaryTargetFilePath;
        }

        /// <summary>
        /// Remove all of the temporary file allocated during the period since the last call to this method
        /// </summary>
        public void RemoveAllTemporaryFilesInQueue()
        {
            Logger.LogMethodEntry("RemoveAllTemporaryFilesInQueue", this);
            string TemporaryFileReference;
            while (_temporaryFilesAllocated.TryDequeue(out TemporaryFileReference))
            {
                if (File.Exists(TemporaryFileReference))
                {
                    try
                    {
                        File.Delete(TemporaryFileReference);
                    }
                    catch (Exception ex)
                    {
                        LastError = "(warning) unable to delete temporary file in RemoveAllTemporaryFilesInQueue:" + TemporaryFileReference + ", " + ex;
                        Logger.Log(LastError, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Used when expirementing with FIFO - to maintain a higher sequence of overall messages delivered to Unity,
        /// we delete files that were created the longest time ago - leaving the newest files in place until we're finished
        /// with import.  Should help a little bit when working with real messages, but may be of little real world value.
        /// </summary>
        private void RemoveOldestTemporaryFilesInQueue()
        {
            Logger.LogMethodEntry("RemoveOldestTemporaryFilesInQueue", this);
            string TemporaryFileReference;
            // Entries come off in the order they were allocated, so the oldest files go first.
            while (_temporaryFilesAllocated.TryDequeue(out TemporaryFileReference))
            {
                if (File.Exists(TemporaryFileReference))
                {
                    try
                    {
                        File.Delete(TemporaryFileReference);
                    }
                    catch
                    {
                        // A file that cannot be deleted goes to the back of the queue and the loop
                        // stops, so newer files stay in place until a later call or
                        // RemoveAllTemporaryFilesInQueue.
                        _temporaryFilesAllocated.Enqueue(TemporaryFileReference);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For EML file creation - AllocateNewTemporaryFolder creates a new folder in the temp directory and logs it for cleanup, and returns the full path to the folder.
        /// </summary>
        /// <returns>Returns path to new folder</returns>
        private string AllocateNewTemporaryFolder()
        {
            // No separator is added because GetTempPath already ends with one.
            var newFolder = $"{Path.GetTempPath()}{Guid.NewGuid()}";
            try
            {
                Directory.CreateDirectory(newFolder);
            }
            catch (Exception ex)
            {
                Logger.Log("(error) creating folder in AllocateNewTemporaryFolder:" + ex, true, true);
            }
            // The folder is queued even if creation failed; callers still get the path, and
            // UnzipFile will then reject it because the directory does not exist.
            _temporaryFoldersAllocated.Enqueue(newFolder);
            return newFolder;
        }

        /// <summary>
        /// Remove all temporary folders allocated, leaving any that cannot be cleared in the queue
        /// </summary>
        private void RemoveAllTemporaryFoldersInQueue()
        {
            Logger.LogMethodEntry("RemoveAllTemporaryFolders", this);
            string FolderPathReference;
            while (_temporaryFoldersAllocated.TryDequeue(out FolderPathReference))
            {
                if (Directory.Exists(FolderPathReference))
                {
                    if (!ClearTemporaryFolder(FolderPathReference))
                    {
                        // A folder that cannot be cleared is put back and the loop stops, so any
                        // folders behind it stay queued too.
                        _temporaryFoldersAllocated.Enqueue(FolderPathReference);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Completely remove the temporary directory afer completing it's purpose
        /// </summary>
        /// <param name="pFolderPath"></param>
        /// <returns></returns>
        private bool ClearTemporaryFolder(string pFolderPath)
        {
            // Only top-level files are deleted; a subfolder makes Directory.Delete fail and the
            // method return false.
            var files = Directory.GetFiles(pFolderPath);
            foreach (var fileRef in files)
            {
                try
                {
                    File.Delete(fileRef);
                }
                catch (Exception ex)
                {
                    LastError = "(warning) unable to delete temporary file in ClearTemporaryFolder:" + fileRef + ", " + ex;
                    Logger.Log(LastError, true, true);
                    return false;
                }
            }
            try
            {
                Directory.Delete(pFolderPath);
            }
            catch (Exception ex)
            {
                Logger.Log("(error) removing folder in ClearTemporaryFolder:" + ex, true, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Some message imports can run for hours, larger 8.X imports sometimes will cause the Stop smtpd error - this allows us to 
        /// restart the connection if that's happened during the import (by calling from the message importer) without having to wait for the 
        /// periodic reset below to handle it
        /// </summary>
        public bool CanSendSmtpMessageToConnection()
        {
            return InitMessageConnection();
        }

        /// <summary>
        /// Clear the record of errors for the next operation
        /// </summary>
        public void ClearErrors()
        {
            LastError = "";
        }

        /// <summary>
        /// Closes and reopens the connection to the smtp server - to try to avoid the Stop .smtpd error
        /// </summary>
        private void ForceResetOfSmtpConnection()
        {
            Logger.LogMethodEntry("ForceResetOfSmtpConnection", this);
            // Reset then close before reopening, so the next OpenSmtpConnection starts a fresh
            // session rather than reusing the old one.
            _mailMan.SmtpReset();
            _mailMan.CloseSmtpConnection();
            Thread.Sleep(4); //Even this doesn't seem to help!  But no harm in including it
            // If reopening fails, _mailMan stays closed; the next SendMailToConnectionServer call
            // will notice through VerifySmtpLogin and try again.
            if (InitMessageConnection())
            {
                Logger.Log("    SMTP Connection established", true);
            }
            else
            {
                Logger.Log("(warning)SMTP Connection could not be reestablished in ForceResetOfSmtpConnection", true, true);
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Restores the message contents of one mailbox from a backup
        /// </summary>
        /// <param name="pUserObjectId">ObjectId of targeted mailbox</param>
        private void RestoreMailbox(MailboxTarget pMailboxTarget)
        {
            Logger.LogMethodEntry("RestoreMailbox", this);
            // A non-short-circuit OR; both checks are cheap and have no side effects, so the
            // result is the same as ||.
            if (string.IsNullOrEmpty(pMailboxTarget.CxnUserObjectId) | string.IsNullOrEmpty(pMailboxTarget.MdbUserObjectId))
            {
                Logger.Log("(error) empty user objectId passed to RestoreMailbox on VoiceMessages.cs", true, true);
                return;
            }
            string UserMailboxStoreName, UserMailboxId, SmtpAddress, DisplayName;
            if (!GetMailboxInfoForUser(pMailboxTarget.CxnUserObjectId, out UserMailboxStoreName, out UserMailboxId, out SmtpAddress, out DisplayName))
            {
                Logger.Log("(error) unable to fetch mailbox details for user in RestoreMailbox on VoiceMessages.cs:" + pMailboxTarget.CxnUserObjectId, true, true);
                return;
            }
            Logger.Log("    Restoring mailbox for user with alias=" + pMailboxTarget.Alias, true, true);
            // The first argument is the number of mailboxes already taken from the queue, counted
            // against the starting total.
            FormImportObjects.Default.UpdateObjectRestoreStatus(pMailboxTarget.Alias, _totalMessageCount - _userMailboxesToProcess.Count, _totalMessageCount);
            int MessageCounter = 0;
            // Devices are turned off before any message is sent and stay off until Dispose
            // re-enables them, so notifications stay off for the whole import, not per mailbox.
            if (_disableNotificationDevices)
            {
                DisableNotificationDevicesForUser(pMailboxTarget.CxnUserObjectId, pMailboxTarget.Alias);
            }
            foreach (string ConnectionString in _messageFileConnectionStrings)
            {
                Logger.Log("        Processing messages in backup database:" + ConnectionString);
                using (OleDbConnection conn = new OleDbConnection(ConnectionString))
                {
                    try
                    {
                        conn.Open();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("(error) opening connection in RestoreMailbox on VoiceMessages.cs:" + ex + ", cs=" + ConnectionString, true, true);
                        // A backup database that cannot be opened is skipped and the next one is
                        // tried for the same mailbox.
                        continue;
                    }
                    using (OleDbCommand cmd = new OleDbCommand("SELECT COUNT(*) FROM Messages WHERE ToSubscriberObjectID=?", conn))
                    {
                        try
                        {
                            cmd.Parameters.AddWithValue("pToSubscriberObjectId", pMailboxTarget.MdbUserObjectId);
                            int MessageCountForUser;
                            try
                            {
                                // The cast assumes the provider returns Int32 for COUNT(*); any
                                // other type throws and that database is skipped.
                                MessageCountForUser = (int)cmd.ExecuteScalar();
                            }
                            catch (Exception ex)
                            {
                                Logger.Log("(warning) failed getting message count for this user in RestoreMailbox on VoiceMessages.cs" + ex, true, true);
                                // Inside a using inside foreach, continue leaves the command and
                                // connection blocks, disposing them, and moves to the next
                                // database.
                                continue;
                            }
                            if (MessageCountForUser == 0)
                            {
                                Logger.Log("        No messages found for this user in this message backup database");
                                continue;
                            }
                            Logger.Log(string.Format("        Processing {0} messages for this user in this backup database", MessageCountForUser), true, true);
                            // Reusing the command keeps the parameter added above, so the same
                            // object id binds to the new query.
                            cmd.CommandText = "SELECT * FROM Messages WHERE ToSubscriberObjectID=? ORDER BY ArrivalTime ASC";
                            using (OleDbDataReader MessageReader = cmd.ExecuteReader())
                            {

                                try
                                {
                                    while ((MessageReader != null) && MessageReader.Read())
                                    {
                                        // Quota is checked before each message; a full mailbox
                                        // ends the whole mailbox and skips the remaining backup
                                        // databases, not just this one.
                                        if (IsMailboxOverReceiveQuota(UserMailboxId, UserMailboxStoreName))
                                        {
                                            Logger.Log("(warning) mailbox over recieve quota!  Cannot restore more messages for this user:" + pMailboxTarget.Alias, true, true);
                                            return;
                                        }
                                        MessageCounter++;
                                        Logger.Log(string.Format("      Restoring message #{0}, subject={1}, recieved at:{2}", MessageCounter, MessageReader["Subject"], MessageReader["ArrivalTime"]), true, true);
                                        string TemporaryTargetFilePath;
                                        // The attachment type depends on the backup: Connection
                                        // backups and secure Unity messages hold a zip, plain
                                        // Unity messages a wav.
                                        if ((DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection) || (StringExtensions.ToBool(MessageReader["IsSecure"].ToString())))
                                        {
                                            //Connection backups and Secure Unity messages both have a zip as the message attachment
                                            TemporaryTargetFilePath = AllocateNewTemporaryFile("zip");
                                        }
                                        else
                                        {
                                            //regular Unity messages have a wav
                                            TemporaryTargetFilePath = AllocateNewTemporaryFile("wav");
                                        }

                                        if (!DirectoryBackupDatabaseFunctions.UnPackBlobFromMdb(MessageReader, "MessageAttachment", TemporaryTargetFilePath))
                                        {
                                            Logger.Log("(error) unapcking message blob attachment in RestoreMailbox on VoiceMessages.cs", true, true);
                                            continue;
                                        }

                                        //Try to detect msgs that were sent by Unity 7x with multiple IPAs on the From and To address, and convert them to connection syntax
                                        string MdbVoiceMsgFromAddress = MessageReader["FromAddress"].ToString();
                                        string MdbVoiceMsgToAlias = MessageReader["toAlias"].ToString();
                                        string TargetSmtpFromAddress;
                                        // A To alias with "@" plus a sender containing "@vm-"
                                        // marks the message as coming from a Unity 7x source; the
                                        // sender's id before "@" is joined to the recipient's
                                        // domain and looked up as an alias.
                                        if ((MdbVoiceMsgToAlias.Contains("@")) && (MdbVoiceMsgFromAddress.Contains("@vm-")))
                                        {
                                            //probably a 7X voice message
                                            int AtPosition = MdbVoiceMsgToAlias.IndexOf("@");
                                            // ObjectName keeps the "@" and the rest of the To
                                            // alias, e.g. "jd@site" gives "@site".
                                            string ObjectName = MdbVoiceMsgToAlias.Substring(AtPosition, MdbVoiceMsgToAlias.Length - AtPosition);
                                            TargetSmtpFromAddress = GetAliasFromAddress_Cxn(MdbVoiceMsgFromAddress) + ObjectName;
                                            string SqlQueryForSmtpAddress = "SELECT vw_smtpaddress.smtpaddress FROM vw_globaluser INNER JOIN vw_smtpaddress on vw_globaluser.objectid = vw_smtpaddress.object_globaluserobjectid WHERE vw_smtpaddress.isprimary=1 AND fn_tolower(vw_globaluser.alias) = ?";
                                            TargetSmtpFromAddress = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(SqlQueryForSmtpAddress, true, "", TargetSmtpFromAddress.ToLower());
                                        }
                                        else
                                        {
                                            TargetSmtpFromAddress = GetSmtpSenderFromSenderAddress(MessageReader["FromAddress"].ToString());
                                        }
                                        // An empty sender is passed on; the restore methods then
                                        // use a system sender address instead.
                                        if (string.IsNullOrEmpty(TargetSmtpFromAddress))
                                        {
                                            Logger.Log("        Unable to find sender address by alias - defaulting to outside caller message:" + MessageReader["FromAddress"]);
                                        }
                                        else
                                        {
                                            Logger.Log("        Sender address resolved to:" + TargetSmtpFromAddress);
                                        }
                                        //Which flags to import
                                        bool MessageIsSecure = StringExtensions.ToBool(MessageReader["IsSecure"].ToString());

                                        bool MessageIsRead = StringExtensions.ToBool(MessageReader["Read"].ToString());

                                        // This flag goes to the restore methods as the
                                        // decrypt/secure flag; after the skip below it is true
                                        // only for secure messages when secure import is enabled.
                                        bool MessageShouldBeRestored = MessageIsSecure & (_includeSecureMessages);
                                        if (MessageIsSecure & !_includeSecureMessages)
                                        {
                                            Logger.Log("      Message is marked secure but secure messages are not flagged for import - skpping", true, true);
                                            continue;
                                        }
                                        //get the message and header file
                                        if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                                        {
                                            //voice.zip file contains an EML file
                                            if (!RestoreMessage_Connection(SmtpAddress, DisplayName, UserMailboxStoreName, TemporaryTargetFilePath, TargetSmtpFromAddress,
                                                                            MessageReader["Subject"].ToString(), MessageIsRead, MessageShouldBeRestored, true))
                                            {
                                                if (Debugger.IsAttached)
                                                {
                                                    Debugger.Break();
                                                }
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            //create eml message and submit it
                                            bool MessageIsUrgent = StringExtensions.ToBool(MessageReader["PriorityUrgent"].ToString());
                                            bool MessageIsPrivate = StringExtensions.ToBool(MessageReader["SensitivityPrivate"].ToString());
                                            DateTime MessageArrivalTime;
                                            // If the arrival time cannot be parsed,
                                            // DateTime.MinValue is used as the message date.
                                            DateTime.TryParse(MessageReader["ArrivalTime"].ToString(), out MessageArrivalTime);
                                            if (!RestoreMessage_Unity(pMailboxTarget.CxnUserObjectId, TargetSmtpFromAddress,
                                                                        MessageReader["Subject"].ToString(), MessageIsUrgent, MessageIsRead,
                                                                        MessageIsPrivate, MessageShouldBeRestored, MessageReader["CallerANI"].ToString(),
                                                                        MessageArrivalTime, MessageReader["MessageId"].ToString(), UserMailboxStoreName,
                                                                        TemporaryTargetFilePath))
                                            {
                                                if (Debugger.IsAttached)
                                                {
                                                    Debugger.Break();
                                                }
                                                continue;
                                            }
                                        }
                                    }
                                    // Cancellation is checked only after all messages in one
                                    // backup database are sent, not between messages.
                                    if ((GlobalItems.UserCancelationRequested))
                                    {
                                        // Called from the worker thread itself when the user
                                        // cancels; the next Take on the disposed queue ends the
                                        // worker loop.
                                        TerminateProcessingMailboxesQueue();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (Debugger.IsAttached)
                                    {
                                        Debugger.Break();
                                    }
                                    Logger.Log("(error) fetching messages for user in RestoreMailbox on VoiceMessages.cs:" + ex, true, true);
                                    // A failure while reading ends this database for this mailbox;
                                    // the next backup database is still tried.
                                    continue;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("(error) in RestoreMailbox on VoiceMessages.cs:" + ex, true, true);
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For Unity messages the FromAddress looks like "CN=JD/O=ExampleOrg/OU=Site/CN=Recipients/CN=JD",
        /// basically "CN=JD, O=ExampleOrg, OU=Site, CN=Recipients, CN=JD", where JD is the alias.
        /// The / separators represent where there should be commas - it's DN syntax - and the logic used here will retrieve the last CN (JD).
        /// For Connection messages, the MDB FromAddress contains the SMTP address of the inbox and is then 
        /// used to deliver the message via SMTP without resolution of the actual user, but that's not true for Unity.
        /// 
        /// </summary>
        /// <param name="pFromAddress"></param>
        private string GetSmtpSenderFromSenderAddress(string pFromAddress)
        {
            if (string.IsNullOrEmpty(pFromAddress))
            {
                return "";
            }
            string Alias;
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                Alias = GetAliasFromAddress_Cxn(pFromAddress);
            }
            else
            {
                Alias = GetAliasFromAddress_Unity(pFromAddress);
            }
            
            if (string.IsNullOrEmpty(Alias))
            {
                return "";
            }

            string SqlQueryForSmtpAddress = "SELECT vw_smtpaddress.smtpaddress FROM vw_globaluser INNER JOIN vw_smtpaddress on vw_globaluser.objectid = vw_smtpaddress.object_globaluserobjectid WHERE vw_smtpaddress.isprimary=1 AND fn_tolower(vw_globaluser.alias) = ?";
            return GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(SqlQueryForSmtpAddress, true, "", Alias.ToLower());
        }

        /// <summary>
        /// Sample FromAddress - "CN=JD/O=ExampleOrg/OU=Site/CN=Recipients/CN=JD"
        /// </summary>
        /// <param name="pFromAddress"></param>
        /// <returns></returns>
        private string GetAliasFromAddress_Unity(string pFromAddress)
        {
            // A value starting "CN=" with no later "/CN=" is taken as the alias itself after the
            // prefix; "/O=" inside it becomes "/".
            if (pFromAddress.StartsWith("CN=", StringComparison.InvariantCultureIgnoreCase) && !pFromAddress.Contains("/CN="))
            {
                //Fromaddress is the Alias
                return pFromAddress.Substring(3).Replace("/O=", "/");
            }
            else if (pFromAddress.Equals("Unity Messaging System", StringComparison.InvariantCultureIgnoreCase))
            {
                //this is an unmapped VM message
                return "";
            }
            else
            {
                // The text after the last "/CN=" is taken as the alias, e.g.
                // "CN=JD/O=ExampleOrg/OU=Site/CN=Recipients/CN=JD" gives "JD" if the first branch
                // did not match.
                int CnPosition = pFromAddress.LastIndexOf("/CN=");
                // A match before index 3 is treated as not found; this also covers LastIndexOf
                // returning -1.
                if (CnPosition < 3)
                {
                    return "";
                }
                //Grab the last CN substring - should be the Alias of the user - this is now the sole identifier connection will use
                return pFromAddress.Substring(CnPosition + 4);
            }
        }

        /// <summary>
        /// Sample:
        /// 508496d0-9ec3-427c-8816-2553da82f47a@vm-21192a6a-9292-4e29-93a7-f2eb05e6a32b
        /// </summary>
        /// <param name="pFromAddress"></param>
        /// <returns></returns>
        private string GetAliasFromAddress_Cxn(string pFromAddress)
        {
            // Addresses shorter than 4 characters are too short to hold an alias, "@" and a
            // domain, and yield no alias.
            if (pFromAddress.Length < 4)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return "";
            }
            int AtPosition = pFromAddress.IndexOf("@");
            // An "@" at position 0 or 1 leaves less than two characters of alias, which is treated
            // as no sender.
            if (AtPosition < 2)
            {
                //this is an unmapped VM message
                return "";
            }

            //trim everything after the @ - leaving the alias
            return pFromAddress.Substring(0, AtPosition);
        }

        /// <summary>
        /// Open / Reopen the connection to Unity's SMTP server
        /// </summary>
        /// <returns></returns>
        private bool InitMessageConnection()
        {
            Logger.LogMethodEntry("InitMessageConnection", this);
            // The client is created and unlocked once; later calls only reopen the session with
            // the same instance.
            if (_mailMan == null)
            {
                _mailMan = new MailMan();
                if (!_mailMan.UnlockComponent("CHILKAT_UNLOCK_CODE"))
                {
                    LastError = "(error) SMTP Mail library not registered properly in InitMessageConnection - unable to do message restore.  Try reinstalling COBRAS and trying again.";
                    return false;
                }
            }
            // Mail goes to the same host as the database connection.
            _mailMan.SmtpHost = _connectionServer.DatabaseServerIpAddress;
            // No authentication is used, so the server must accept anonymous SMTP from this
            // machine; the dummy credentials are not sent with auth method NONE.
            _mailMan.SmtpAuthMethod = "NONE";
            _mailMan.SmtpUsername = "dummy";
            _mailMan.SmtpPassword = "dummy";
            _mailMan.ClearSmtpSessionLog();
            _mailMan.ConnectTimeout = 90; //otherwise we end up with timeouts often enough to be a problem

            if (!_mailMan.OpenSmtpConnection())
            {
                LastError = "(error) SMTP connection to server failed.  SMTP Session log:" + _mailMan.LastErrorText;
                return false;
            }
            if (!_mailMan.VerifySmtpLogin())
            {
                LastError = "(error) SMTP connection to server failed to open.  SMTP Session log:" + _mailMan.LastErrorText;
                return false;
            }
            // A fresh session starts the chunk count over, matching the reset threshold in
            // SendMailToConnectionServer.
            _messageSetCount = 0;
            return true;
        }

        /// <summary>
        /// SMTP messages must contain a date consistent with english language printing - which just means you need to drop the day of the week off the string
        /// </summary>
        /// <param name="pDate"></param>
        /// <returns></returns>
        private string ConstructRegionIndependantMessageDate(DateTime pDate)
        {
            string MonthName = GetMonthNameForDate(pDate);
            // Formats, for example, 5 March 2021 13:04:09 as "05 Mar 2021 13:04:09.0000  UT". The
            // month name is substituted afterwards so the current culture cannot translate it.
            return (pDate.ToString("dd $$$$ yyyy HH:mm:ss.0000") + "  UT").Replace("$$$$", MonthName);
        }

        /// <summary>
        /// Messages must use a particular date format to be accepted by Connection
        /// </summary>
        /// <param name="pDate"></param>
        /// <returns></returns>
        private string GetMonthNameForDate(DateTime pDate)
        {
            string Result;
            switch (pDate.Month)
            {
                case 1:
                    Result = "Jan";
                    break;
                case 2:
                    Result = "Feb";
                    break;
                case 3:
                    Result = "Mar";
                    break;
                case 4:
                    Result = "Apr";
                    break;
                case 5:
                    Result = "May";
                    break;
                case 6:
                    Result = "Jun";
                    break;
                case 7:
                    Result = "Jul";
                    break;
                case 8:
                    Result = "Aug";
                    break;
                case 9:
                    Result = "Sep";
                    break;
                case 10:
                    Result = "Oct";
                    break;
                case 11:
                    Result = "Nov";
                    break;
                case 12:
                    Result = "Dec";
                    break;
                default:
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Result = "ERROR";
                    break;
            }
            return Result;
        }

        /// <summary>
        /// Create a SMTP header that identifies the message type, calls the send method, then removes the header - which is just for process flow logging
        /// </summary>
        /// <param ref name="pMail"></param>
        private bool SendMailToConnectionServer(Email pEmail)
        {
            Logger.LogMethodEntry("SendMailToConnectionServer", "VoiceMessages");
            // VerifySmtpLogin is checked before every send so a dropped session is reopened;
            // InitMessageConnection also zeroes _messageSetCount.
            if (!_mailMan.VerifySmtpLogin())
            {
                Logger.Log("(information) SMTP connection to Unity not active, attempting to reestablish", true, true);
                if (!InitMessageConnection())
                {
                    LastError = "(error) could not reestablish SMTP connection to Unity, exiting message restore.";
                    Logger.Log(LastError, true, true);
                    return false;
                }
                Logger.Log("    SMTP connection reestablished", true, true);
            }
            // Increment before the reset check so a reset happens before sending, never between a
            // send and its result.
            _messageSetCount++;

            //For Connection 8.X the Stop smtpd issue can still appear during long imports, so the SMTP connection is reset periodically
            if (_messageSetCount > 8)
            {
                Logger.Log("    Resetting SMTP connection", true);
                ForceResetOfSmtpConnection();
                _messageSetCount = 0;
            }

            _mailMan.ClearSmtpSessionLog();
            var SendResult = _mailMan.SendEmail(pEmail);
            // Blocks the worker thread on a modal dialog until OK is pressed; the EML copy is
            // queued for deletion with other temporary files.
            if (_pauseAfterEmailSend)
            {
                //can use this for debugging when we want to examine the message after sending it
                string TemporaryFilePath = AllocateNewTemporaryFile("eml");
                pEmail.SaveEml(TemporaryFilePath);

                //open the folder holding the saved EML file so the user can review it
                Process.Start(Directory.GetParent(TemporaryFilePath).ToString());
                MessageBox.Show("Pausing after email send diagnostic enabled - Press OK to continue after reviewing EML file at:" + TemporaryFilePath);
            }

            // This counts attempts, including failures; successes are TotalMessagesSentToServer
            // minus TotalFailedMessages.
            TotalMessagesSentToServer++;
            if (SendResult)
            {
                Logger.Log("        Message sent", true);
                return SendResult;
            }
            LastError = "(error) sending message to Connection:" + _mailMan.LastErrorText;
            Logger.Log(LastError, true, true);
            TotalFailedMessages++;
            return SendResult;
        }

        /// <summary>
        /// Unzip the .zip file which contains one of either a .eml or .wav file from the backup - if pDecryptFile is true, decrypt the files as they are unpacked.
        /// </summary>
        /// <param name="pZipFilePath"></param>
        /// <param name="pDecryptFile"></param>
        /// <param name="pTargetFolderPath"></param>
        /// <returns></returns>
        private bool UnzipFile(string pZipFilePath, string pTargetFolderPath, bool pDecryptFile = false, bool pDeleteZipFile = true)
        {
            if (string.IsNullOrEmpty(pZipFilePath) || (!File.Exists(pZipFilePath)))
            {
                Logger.Log("(error) invalid zip file path passed to UnzipFile in VoiceMessages.cs:" + pZipFilePath, true, true);
                return false;
            }
            if (string.IsNullOrEmpty(pTargetFolderPath) || (!Directory.Exists(pTargetFolderPath)))
            {
                Logger.Log("(error) invalid folder path passed to UnzipFile in VoiceMessages.cs:" + pTargetFolderPath, true, true);
                return false;
            }
            if (pDecryptFile)
            {
                // Encryption settings stay on the shared zip object after this call; they are only
                // set, never cleared, for later non-decrypting calls.
                _zip.Encryption = 4; //WinZip AES
                _zip.EncryptKeyLength = 128;
                _zip.DecryptPassword = _secureMessagePassword;
                _zip.IgnoreAccessDenied = false;
            }
            if (!_zip.OpenZip(pZipFilePath))
            {
                Logger.Log("(error) failed to open ZIP file in UnzipFile on VoiceMessages.cs:" + _zip.LastErrorText, true, true);
                return false;
            }
            // Unzip returns the number of files extracted; zero or less counts as failure, but the
            // zip is still closed and optionally deleted below.
            int UnzipResult = _zip.Unzip(pTargetFolderPath);
            if (UnzipResult < 1)
            {
                Logger.Log("(error) failed to extract file from encrypted message backup:" + _zip.LastErrorText, true, true);
            }
            _zip.CloseZip();

            if (pDeleteZipFile)
            {
                Thread.Sleep(2); //try to let the file become available before we delete it -trying to avoid the cannot delete because another process is using this file
                try
                {
                    File.Delete(pZipFilePath);
                }
                catch (Exception ex)
                {
                    Logger.Log("(warning) failed to remove zip file in UnazipFile on VoiceMessages.cs:" + ex + ", adding to queue for later deletion.", true, true);
                    // A zip that cannot be deleted now is queued with the temporary files for
                    // later cleanup.
                    _temporaryFilesAllocated.Enqueue(pZipFilePath);
                }
            }
            return UnzipResult > 0;
        }

        /// <summary>
        /// Get the mailbox store database name for a user - this is hideously complicated because we end up with two ObjectIDs for the user -
        /// one on the backedup database - the Subscriber, and one on destination (because we recreate the Subscriber object) - the user.
        /// </summary>
        /// <param name="pSubscriberObjectId">ObjectId of the Subscriber record on the source voice message database</param>
        /// <param name="pMailstoreName">OUT - name of db where this users' mailbox is located on destination Connection</param>
        /// <param name="pMailboxId">OUT - ID of the user's mailbox on connection</param>
        /// <param name="pSmtpAddress">OUT - SMTP Address of the user</param>
        /// <param name="pDisplayName">OUT - alerting name of the user</param>
        /// <returns>True if the mailbox info exists, false otherwise.</returns>
        public bool GetMailboxInfoForUser(string pCxnSubscriberObjectId, out string pMailstoreName, out string pMailboxId, out string pSmtpAddress, out string pDisplayName)
        {
            pMailboxId = "";
            pMailstoreName = "";
            pSmtpAddress = "";
            pDisplayName = "";
            string SqlQuery = "SELECT vw_Subscriber.ObjectID, vw_Subscriber.SMTPAddress, vw_Subscriber.DisplayNAme, vw_Mailbox.MailboxID, vw_Mailbox.MailboxStoreObjectId,vw_mailboxstoremap.maildatabase " +
                "FROM vw_Subscriber, vw_Mailbox, vw_MailboxStoreMap WHERE vw_Mailbox.UserObjectID=vw_Subscriber.OBjectId AND vw_MailboxStoreMap.objectId=vw_mailbox.mailboxstoreobjectid " +
                "AND vw_Subscriber.objectid=?";
            DataTable SubscriberData;
            var FetchResult = _connectionServer.DatabaseFunctions.FillDataTableBlocking(SqlQuery, out SubscriberData, true, pCxnSubscriberObjectId);
            // Exactly one row is required; zero or several matches both return false with the out
            // values left empty.
            if ((!FetchResult.Successful) || (SubscriberData.Rows.Count != 1))
            {
                LastError = "(error) in GetMailboxInfoForUser on VoiceMessages.cs fetching data:" + FetchResult;
                Logger.Log(LastError, true, true);
                return false;
            }
            pMailstoreName = SubscriberData.Rows[0]["MailDatabase"].ToString();
            pMailboxId = SubscriberData.Rows[0]["MailboxId"].ToString();
            pSmtpAddress = SubscriberData.Rows[0]["SMTPAddress"].ToString();
            pDisplayName = SubscriberData.Rows[0]["DisplayName"].ToString();
            SubscriberData.Dispose();
            return true;
        }

        /// <summary>
        /// Overloaded method for callers that don't know the Cxn mailbox store name or mailbox id
        /// </summary>
        /// <param name="pCxnUserObjectId">ObjectId of the user on the Connection Database</param>
        /// <returns></returns>
        public bool IsMailboxOverReceiveQuota(string pCxnUserObjectId)
        {
            Logger.LogMethodEntry("IsMailboxOverRecieveQuota for User ObjectId", this);
            string MailboxStoreName, DisplayName, SmtpAddress, MailboxId;
            if (!GetMailboxInfoForUser(pCxnUserObjectId, out MailboxStoreName, out MailboxId, out SmtpAddress, out DisplayName))
            {
                return false;
            }
            return IsMailboxOverReceiveQuota(MailboxId, MailboxStoreName);
        }

        /// <summary>
        /// The user's mailbox can be flagged as disallowing new messages (aka over recieve quota).  It's easier to 
        /// just check for this than it is to interpret the SMTP error codes that come back.
        /// Note - this appears to work for the regular quota too - only the wav duration count accumulates - at least in testing.
        /// </summary>
        /// <param name="pCxnMailboxId">Mailboxid of the target user</param>
        /// <param name="pMailstoreName">Name of the mailbox store database name for the subscriber</param>
        /// <returns>false - there's room for more messages, true - the mailbox is full and new message submissions will be rejected</returns>
        public bool IsMailboxOverReceiveQuota(string pCxnMailboxId, string pMailstoreName)
        {
            Logger.LogMethodEntry("IsMailboxOverReceiveQuota for mailboxId", this);
            // The mailbox store name is placed straight into the SQL text as the database
            // qualifier; only the mailbox id is a bound parameter.
            string SqlQuery = string.Format("SELECT bytesize, receive FROM {0}:vw_mailbox WHERE MailboxObjectID=?", pMailstoreName);
            DataTable MailboxData;
            var FetchResult = _connectionServer.DatabaseFunctions.FillDataTableBlocking(SqlQuery, out MailboxData, true, pCxnMailboxId);
            // Any failure to read or parse quota data returns false, so the import keeps sending
            // rather than stopping the mailbox.
            if ((!FetchResult.Successful) || (MailboxData.Rows.Count != 1))
            {
                LastError = "(error) in IsMailboxOverReceiveQuota fetching mailbox data:" + FetchResult;
                Logger.Log(LastError, true, true);
                return false;
            }
            long CurrentMailboxSizeInBytes;
            if (!long.TryParse(MailboxData.Rows[0]["bytesize"].ToString(), out CurrentMailboxSizeInBytes))
            {
                LastError = "(error) parsing the bytesize limit in IsMailboxOverReceiveQuota:" + MailboxData.Rows[0]["bytesize"];
                Logger.Log(LastError, true, true);
                return false;
            }
            long ReceiveLimitInBytes;
            if (!long.TryParse(MailboxData.Rows[0]["Receive"].ToString(), out ReceiveLimitInBytes))
            {
                LastError = "(error) parsing the receive limit in IsMailboxOverReceiveQuota:" + MailboxData.Rows[0]["Receive"];
                Logger.Log(LastError, true, true);
                return false;
            }

            // A negative receive limit means no receive quota; the mailbox is then full only at
            // 2,147,483,000 bytes or more.
            if (ReceiveLimitInBytes < 0)
            {
                //we are not using receive limits, so this user can recieve all the way up to the size limit in the rec purge field. Connection documentation claims Receive may be -1 or -3? when not enabled
                if (CurrentMailboxSizeInBytes < 2147483000)
                {
                    return false;
                }
                Logger.Log(string.Format("(warning) Mailbox receive limit for mailbox Id:{0} indicates mailbox is full.  Current size in bytes={1}, recieve limit set to unlimited (2,147,483,000 bytes max)",
                            pCxnMailboxId, CurrentMailboxSizeInBytes), true, true);
                return true;
            }

            //we do have receive quotas enabled below here
            if (CurrentMailboxSizeInBytes < ReceiveLimitInBytes)
            {
                return false;
            }

            Logger.Log(string.Format("(warning) Mailbox receive limit for mailbox Id:{0} indicates mailbox is full.  Current size in bytes={1}, recieve limit in bytes={2}",
                                    pCxnMailboxId, CurrentMailboxSizeInBytes, ReceiveLimitInBytes), true, true);
            return true;
        }

        /// <summary>
        /// Messages that include a MessageId are imported as non duplicates - so you can check for the presence of AAn MessageId
        /// in the target mailstore and skip the import step if it's already present.  Use this call if the only thing you have is a
        /// MessageId
        /// </summary>
        /// <param name="pMessageId"></param>
        /// <returns></returns>
        private bool IsMessageIdPresentInMailstore(string pMessageId, string pMailstoreName)
        {
            Logger.LogMethodEntry("IsMessageIdIsPresentInMailstore", "VoiceMessages");
            // The mailbox store name is used as a database qualifier, as in
            // IsMailboxOverReceiveQuota.
            string SqlQuery = "SELECT COUNT(*) FROM " + pMailstoreName + ":vw_Message WHERE MessageObjectId=?";
            return GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetCount(SqlQuery, pMessageId) > 0;
        }

        /// <summary>
        /// Each call to this method builds a table of users to process - this allows us
        /// to use the queue without locking for an indeterminate amount of time while we build it.
        /// </summary>
        /// <param name="pMdbUserObjectId"></param>
        /// <param name="pCxnUserObjectId"></param>
        /// <returns></returns>
        public bool AddUserToMailboxProcessingQueue(string pMdbUserObjectId, string pCxnUserObjectId, string pAlias)
        {
            Logger.LogMethodEntry("AddUserToMailboxProcessingQueue", this);
            MailboxTarget MailboxToAdd = new MailboxTarget()
            {
                CxnUserObjectId = pCxnUserObjectId,
                MdbUserObjectId = pMdbUserObjectId,
                Alias = pAlias
            };
            // TryAdd waits up to 2000 ms and fails once CompleteAdding has been called or the
            // collection is disposed, so adding after FinishedAddingNewMailboxesToProcessingQueue
            // returns false.
            if (!_userMailboxesToProcess.TryAdd(MailboxToAdd, 2000))
            {
                Logger.Log("(error) adding new mailbox work item in AddUserToMailboxProcessingQueue on VoiceMessages.cs", true, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stop the system from throwing an exception if the run in the background finishes with no items ever added to the queue
        /// </summary>
        public void FinishedAddingNewMailboxesToProcessingQueue()
        {
            Logger.LogMethodEntry("FinishedAddingNewMailboxesToProcessingQueue", this);
            // Without this, the worker loop never sees IsAddingCompleted and Take blocks forever
            // after the last mailbox.
            _userMailboxesToProcess.CompleteAdding();
        }

        /// <summary>
        /// This allows us to process mailboxes as they are added to the queue while users are also able to
        /// make selections in the UI
        /// </summary>
        public void StartProcessingMailboxesQueue()
        {
            Logger.LogMethodEntry("StartProcessingMailboxesQueue", this);
            // This count is the number of mailboxes queued at start, not messages; mailboxes added
            // later are not included, so progress shown by RestoreMailbox can be off when the UI
            // keeps adding.
            _totalMessageCount = _userMailboxesToProcess.Count;
            Logger.Log("    Processing mailboxes - total count =" + _totalMessageCount, true, true);
            // The token only stops the task before it starts; once the loop runs, cancellation
            // relies on the queue being completed and disposed.
            MailboxProcessingTask = Task.Factory.StartNew(() =>
            {
                try
                {
                    // Loop while items remain or more may still arrive. Take blocks on an empty
                    // queue until a producer adds an item or CompleteAdding is called; if adding
                    // completes while Take waits, it throws InvalidOperationException, which is
                    // caught below as normal completion.
                    while ((_userMailboxesToProcess.Count > 0) || (!_userMailboxesToProcess.IsAddingCompleted))
                    {
                        // Take also throws InvalidOperationException once the collection is
                        // disposed by TerminateProcessingMailboxesQueue, so cancellation from
                        // another thread ends here through the same catch.
                        RestoreMailbox(_userMailboxesToProcess.Take());
                        Logger.Log($"    {TotalMessagesSentToServer} messages sent to the server, {TotalFailedMessages} failures", true);
                    }
                }
                catch (InvalidOperationException)
                {
                    Logger.Log("    Mailbox queue processing is complete", true);
                }
                catch (Exception ex)
                {
                    Logger.Log("(error) in StartProcessingMailboxesQueue:" + ex, true, true);
                }
                Logger.LogMethodExit("StartProcessingMailboxesQueue", this);
                return;
            }, _backgroundQueueTaskTokenSource.Token);
            return;
        }

        /// <summary>
        /// Attempt to stop the running process by setting the IsCompleted flag on the queue
        /// </summary>
        public void TerminateProcessingMailboxesQueue()
        {
            Logger.LogMethodEntry("TerminateProcessingMailboxesQueue", this);

            Logger.Log("Terminating mailobx processing thread early...", true, true);
            Logger.Log("Mailboxes left to be processed at termination time=" + _userMailboxesToProcess.Count, true, true);
            if (MailboxProcessingTask != null && _backgroundQueueTaskTokenSource != null)
            {
                _backgroundQueueTaskTokenSource.Cancel();
            }
            if (_userMailboxesToProcess != null)
            {
                // Complete adding before draining, so producers stop and the worker's Take stops
                // instead of waiting for new items.
                _userMailboxesToProcess.CompleteAdding();
                while (_userMailboxesToProcess.Count > 0)
                {
                    _userMailboxesToProcess.TryTake(out _);
                }
                // After disposal, MailboxesYetToBeProcessed and AddUserToMailboxProcessingQueue
                // throw ObjectDisposedException, so this object cannot restart a queue.
                _userMailboxesToProcess.Dispose();
            }
        }

        /// <summary>
        /// We get the Async mailbox processing title now
        /// </summary>
        public Task MailboxProcessingTask { get; private set; }

        /// <summary>
        /// Allow for the background task to be cancelled
        /// </summary>
        private CancellationTokenSource _backgroundQueueTaskTokenSource = new CancellationTokenSource();
        #endregion
        #region helper classes
        /// <summary>
        /// User messages are processed on a background thread in a queue.
        /// </summary>
        public struct MailboxTarget
        {
            public string MdbUserObjectId;
            public string CxnUserObjectId;
            public string Alias;

            public override string ToString()
            {
                return $"User alias={Alias}, Backup ObjectID={MdbUserObjectId}, Connection target ObjectId={CxnUserObjectId}";
            }
        }

        internal struct NotificationDeviceTarget
        {
            internal string UserAlias;
            internal string NotificationDeviceObjectId;
            internal int NotificationDeviceType; //conversation = 1 , email = 4, SMS = 5, HTML = 8, this field needed to allow our sproc to function correctly when modifying the ACTIVE state
        }
        #endregion

        #region Notification Device handling
        /// <summary>
        /// Turn off notification devices for the user we're about to restore messages for.
        /// </summary>
        /// <param name="pCxnUserObjectId"></param>
        private void DisableNotificationDevicesForUser(string pCxnUserObjectId, string pAlias)
        {
            Logger.LogMethodEntry("DisableNotificationDevicesforUser", this);
            Logger.Log("    Disabling all notification devices for user with alias=" + pAlias);
            string SqlQuery = "SELECT ObjectID, Type, deviceName FROM vw_NotificationDevice WHERE SubscriberObjectID=? AND Active= 1";
            DataTable Devices;

            var FetchResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(SqlQuery, out Devices, false, pCxnUserObjectId);
            if (!FetchResult.Successful)
            {
                Logger.Log("(error) fetching data in DisableNotificationDevicesForUser on VoiceMessages.cs:" + FetchResult, true, true);
                return;
            }
            if (Devices.Rows.Count == 0)
            {
                Logger.Log("        No active notification devices found for this user.");
                return;
            }
            Logger.Log($"        Disabling {Devices.Rows.Count} notification devices for this user", true, true);
            foreach (DataRow DeviceRow in Devices.Rows)
            {
                Logger.Log("            disabling device name=" + DeviceRow["deviceName"]);
                NotificationDeviceTarget NewDevice = new NotificationDeviceTarget();
                NewDevice.NotificationDeviceObjectId = DeviceRow["ObjectId"].ToString();
                NewDevice.UserAlias = pAlias;
                NewDevice.NotificationDeviceType = StringExtensions.ToInt(DeviceRow["Type"].ToString());
                // ToInt returning 0 marks an unreadable type; such devices are left active and not
                // recorded.
                if (NewDevice.NotificationDeviceType == 0)
                {
                    Logger.Log("(warning) invalid notification device type encountered in DisableNotificationDevicesForUser:" + DeviceRow["Type"], true, true);
                }
                else if (ChangeActiveStateForNotificationDevice(NewDevice.NotificationDeviceObjectId, NewDevice.NotificationDeviceType, false))
                {
                    //successfully disabled - alter our list to include it
                    _disabledNotificationDeviceList.Add(NewDevice);
                }
            }
        }

        /// <summary>
        /// Enable/Disable a named notification device - there's a stored procedure for each device type called to modify the ACTIVE state 
        /// on a notification device - the user enums don't align to the stored procedure names, so we have to map "1" to csp_NotificationDeviceConversationModify 
        /// for example.  Use the results here to make sure this all went swimmingly.
        /// </summary>
        /// <param name="pNotificationDeviceObjectId"></param>
        /// <param name="pDeviceType"></param>
        /// <param name="pActive"></param>
        /// <returns></returns>
        private bool ChangeActiveStateForNotificationDevice(string pNotificationDeviceObjectId, int pDeviceType, bool pActive)
        {
            Logger.LogMethodEntry("ChangeActiveStateForNotificationDevice", this);
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            string StoredProcedureName = "";
            switch (pDeviceType)
            {
                case 1:
                    // Device type 3, 6 and 7 have no procedure mapped and fall to the default
                    // case.
                    StoredProcedureName = "csp_notificationdeviceconversationmodify"; //voice
                    break;
                case 2:
                    StoredProcedureName = "csp_notificationdevicepagermodify"; //pager
                    break;
                case 4:
                    StoredProcedureName = "csp_notificationdevicesmtpmodify"; //email
                    break;
                case 5:
                    StoredProcedureName = "csp_notificationdevicesmsmodify"; //SMS
                    break;
                case 8:
                    StoredProcedureName = "csp_notificationdevicehtmlmodify"; //HTML
                    break;
                default:
                    Logger.Log("(error) invalid device type encountered in ChangeActiveStateForNotificationDevice on VoiceMessages.cs:" + pDeviceType, true, true);
                    return false;
            }
            db.StartNewCommand(StoredProcedureName, true);
            db.AddCommandParam("pObjectID", IfxType.Char, pNotificationDeviceObjectId, false, true);
            db.AddCommandParam("pActive", IfxType.Boolean, pActive);
            var result = db.ExecuteProc();
            if (!result.Successful)
            {
                Logger.Log("(error) disabling notification device in ChangeActiveStateForNotificationDevice on VoiceMessages.cs:" + result, true, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Enable all devices we've disabled for this user.
        /// </summary>
        private void ReEnableAllDisabledNotificationDevices()
        {
            Logger.LogMethodEntry("ReEnableAllDisabledNotificationDevices", this);
            if (_disabledNotificationDeviceList == null || _disabledNotificationDeviceList.Count == 0)
            {
                return;
            }
            Logger.Log(string.Format("ReEnabling {0} notification devices that were disabled during message import", _disabledNotificationDeviceList.Count), true, true);
            foreach (var deviceToEnable in _disabledNotificationDeviceList)
            {
                Logger.Log(string.Format("    Enabling device of type {0} for user={1}", deviceToEnable.NotificationDeviceType, deviceToEnable.UserAlias));
                // A failed re-enable is only logged by ChangeActiveStateForNotificationDevice; the
                // list is cleared anyway, so it is not retried.
                ChangeActiveStateForNotificationDevice(deviceToEnable.NotificationDeviceObjectId, deviceToEnable.NotificationDeviceType, true);
            }
            _disabledNotificationDeviceList.Clear();
        }
        #endregion

        #region restore messages
        #region Multiple Connections restore method
        /// <summary>
        /// Restore a message to Multiple Connections
        /// </summary>
        /// <param name="pMessageReader">Message data from Connection Backup</param>
        /// <param name="pPathToZipFile">Path to zip (ar ENCRYPTED WAV) attachment in Connection backup</param>
        /// <param name="pMailstoreName">Mailbox store DB name on destination box for messages sent to this account - used to search for duplicate message ids for 9X systems</param>        
        /// <param name="pSenderSmtpAddress">Sender's SMTP address - resolved during restore wizard when matching message sender to SMTP address using old OObjectId (vs new id for senders)</param>
        /// <param name="pSubject">Message subject</param>
        /// <param name="pIsRead">Message sender has marked message as read</param>
        /// <param name="pDecryptFile">Backup contains an encrypted WAV file that needs to be decrypted before injection into secure message</param>
        /// <param name="pDeleteZipWhenComplete"></param>
        /// <returns></returns>
        public bool RestoreMessage_Connection(string pToSmtpAddress, string pToDisplayName, string pMailstoreName, string pPathToZipFile, string pSenderSmtpAddress, string pSubject,
                                              bool pIsRead, bool pDecryptFile, bool pDeleteZipWhenComplete = false)
        {
            if (!File.Exists(pPathToZipFile))
            {
                Logger.Log("(error) invalid file path passed to RestoreMessage_Connection on VoiceMessages.cs:" + pPathToZipFile, true, true);
                return false;
            }

            //1) unzip the file to a temporary directory
            var oTargetPath = AllocateNewTemporaryFolder();
            // The zip is kept here; the caller decides through pDeleteZipWhenComplete whether it
            // is deleted later.
            if (!UnzipFile(pPathToZipFile, oTargetPath, pDecryptFile, false))
            {
                Logger.Log("    Unable to restore message - failed unpacking ZIP file from backup in RestoreMessage_Connection.", true, true);
                return false;
            }
            var Filenames = Directory.GetFiles(oTargetPath);
            foreach (string FilenameRef in Filenames)
            {
                if (FilenameRef.EndsWith(".eml", StringComparison.InvariantCultureIgnoreCase))
                {
                    Email TargetEmail = new Email();
                    if (!TargetEmail.LoadEml(FilenameRef))
                    {
                        Logger.Log("(error) failed to load email from EML output file in RestoreMessageConnection on VoiceMessages.cs:" + TargetEmail.LastErrorText, true, true);
                        //no reason to believe we cannot sent other messages
                        continue;
                    }

                    //Ignore any message in the Unity journal folder that we find in Multiple Connections Backups
                    string oMessageType = TargetEmail.GetHeaderField("x-CalranexUnity-MessageType");
                    // Messages with no type header are treated as voice; only a different explicit
                    // type is skipped.
                    if (!string.IsNullOrEmpty(oMessageType) && (!oMessageType.Equals("Voice", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        Logger.Log("        Non voice message being skipped - subject=" + TargetEmail.Subject, true, true);
                        continue;
                    }
                    //5) adjust the header for sender, receiver, and target mailbox
                    TargetEmail.RemoveHeaderField("X-CalranexUnity-Recipients");
                    TargetEmail.RemoveHeaderField("x-sender");
                    TargetEmail.RemoveHeaderField("x-receiver");

                    if (pDecryptFile)
                    {
                        TargetEmail.AddHeaderField("X-CalranexUnity-Secure", "1");
                    }
                    else
                    {
                        TargetEmail.RemoveHeaderField("X-CalranexUnity-Secure");
                    }

                    if (pIsRead)
                    {
                        TargetEmail.AddHeaderField("X-CalranexUnity-Status", "READ");
                    }
                    else
                    {
                        TargetEmail.AddHeaderField("X-CalranexUnity-Status", "NEW");
                    }
                    if (string.IsNullOrEmpty(pSenderSmtpAddress))
                    {
                        TargetEmail.From = "unityconnection";
                    }
                    else
                    {
                        TargetEmail.FromAddress = pSenderSmtpAddress;
                    }
                    // The To list is replaced so the message reaches the restored user's mailbox
                    // rather than the original recipients.
                    TargetEmail.ClearTo();
                    TargetEmail.AddTo(pToDisplayName, pToSmtpAddress); //Done so that the message ends up in the right place

                    //MessageId on 7X not supported - so you can get duplicates in your restored messages
                    if ((!_allowDuplicateMessages) && DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, true))
                    {
                        string MessageId = TargetEmail.GetHeaderField("x-CalranexUnity-DbMessageId");
                        if (!string.IsNullOrEmpty(MessageId) && IsMessageIdPresentInMailstore(MessageId, pMailstoreName))
                        {
                            Logger.Log("            Skipping import of duplicate message with refc822MessageId=" + MessageId, true, true);
                            continue;
                        }
                        // With auto-generation off, the message id already in the EML header is
                        // sent, which is what lets later runs detect it as a duplicate.
                        _mailMan.AutoGenMessageId = false;
                    }
                    else
                    {
                        TargetEmail.RemoveHeaderField("x-CalranexUnity-DbMessageId");
                        _mailMan.AutoGenMessageId = true;
                    }
                    Logger.Log($"[debug] send message - subject={TargetEmail.Subject}, FROM={TargetEmail.From}, TO={TargetEmail.GetTo(0)}", true, true, false, true);
                    Logger.Log("[debug] email header:"+ Environment.NewLine + TargetEmail.Header, true, true, false, true);

                    //6) repackage the file and post it to the new location
                    SendMailToConnectionServer(TargetEmail);
                }
            }

            // Only this message's folder is cleared here; if that fails it stays in the folder
            // queue for Dispose.
            ClearTemporaryFolder(oTargetPath);
            if (pDeleteZipWhenComplete)
            {
                try
                {
                    File.Delete(pPathToZipFile);
                }
                catch (Exception ex)
                {
                    Logger.Log("(warning) could not delete zip file in RestoreMessage_Connection:" + ex, true, true);
                }
            }
            return true;
        }
        #endregion

        #region Unity version restore methods
        /// <summary>
        /// Restore a message to Unity
        /// </summary>
        /// <param name="pCxnSubscriberObjectId">Subscriber ObjectId indicating the recipient of this message</param>
        /// <param name="pUnityMailboxStoreName">Not used here - but included in the params to allow this method to have a common signature with the Connection restore method</param>
        /// <param name="pSenderSmtpAddress">FQDN of the user sending this message - must be resolved to SMTP address by the caller</param>
        /// <param name="pSubject">Subject of this message</param>        
        /// <param name="pIsUrgent">Urgecy flag</param>
        /// <param name="pIsRead">Read flag</param>
        /// <param name="pIsPrivate">Private flag</param>
        /// <param name="pIsSecure">Secure flag</param>
        /// <param name="pCallerAni">ANI digits - empty if message is from a known Connection User</param>
        /// <param name="pArrivalTime">How long ago did the message arrive - used to date stamp the message</param>
        /// <param name="pMessageId">Message Id is a feature supported starting Multiple Connections 8X - older clients should generally not need this</param>
        /// <param name="pWavFiles">Path to orignal WAV file or series of wav files to attach to this EML - if there are more than one the method will concatenate them.</param>
        /// <returns></returns>
        public bool RestoreMessage_Unity(string pCxnUserObjectId, string pSenderSmtpAddress, string pSubject, bool pIsUrgent, bool pIsRead, bool pIsPrivate, bool pIsSecure,
                                            string pCallerAni, DateTime pArrivalTime, string pMessageId, string pMailstoreName, params string[] pWavFiles)
        {
            Logger.LogMethodEntry("RestoreMessage_Unity", "VoiceMessages");
            if (!pWavFiles.Any())
            {
                Logger.Log("(error) RestoreMessage_Unity called with no wav files referenced on VoiceMessages.cs", true, true);
                return false;
            }
            if (pIsSecure)
            {
                var secureMessageTargetFolder = AllocateNewTemporaryFolder();
                //This is an encrypted WAV
                if (!UnzipFile(pWavFiles[0], secureMessageTargetFolder + "\\", true,true))
                {
                    Logger.Log("    Unable to restore message - failed unpacking ZIP file from backup in RestoreMessage_Connection", true, true);
                    return false;
                }

                //replace wavfiles with the list in the unzipped temp folder
                pWavFiles = Directory.GetFiles(secureMessageTargetFolder);
            }

            DataTable SubscriberData;
            var FetchResult = _connectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT SmtpAddress, Alias, DisplayName FROM vw_Subscriber WHERE ObjectId=?", out SubscriberData, true, pCxnUserObjectId);
            if ((!FetchResult.Successful) || (SubscriberData.Rows.Count != 1))
            {
                Logger.Log("(error) fetching user in RestoreMessage_Unity on VoiceMessages.cs:" + FetchResult, true, true);
                return false;
            }
            //colate the wav files into a single output file - put the output file path into TargetFilePath
            string WavFilePath;
            if (!ConcatenateWavFilesWithBeeps(out WavFilePath, pWavFiles))
            {
                Logger.Log("(error) appending WAV files together in RestoreMessage_Unity on VoiceMessages.cs", true, true);
                // Even on failure, older temporary files are removed so long imports do not build
                // up in the temp folder.
                RemoveOldestTemporaryFilesInQueue();
                return false;
            }

            Logger.Log($"    Restoring Unity message subject={pSubject}, sender={pSenderSmtpAddress}, recipient={SubscriberData.Rows[0]["SMTPaddress"]}, Date={pArrivalTime}", true, true);
            if (!ConstructEmlFile_Unity(WavFilePath, SubscriberData.Rows[0]["SmtpAddress"].ToString(), SubscriberData.Rows[0]["DisplayName"].ToString(), pSenderSmtpAddress,
                                        pSubject, pIsUrgent, pIsRead, pIsPrivate, pIsSecure, pCallerAni, pArrivalTime, pMessageId, pMailstoreName))
            {
                Logger.Log("(error) constructing EML file in RestoreMessage_Unity on VoiceMessage.cs", true, true);
                RemoveOldestTemporaryFilesInQueue();
                return false;
            }
            RemoveOldestTemporaryFilesInQueue();
            return true;
        }

        /// <summary>
        /// Combine multiple WAV files into a single file to accommodate haivng multiple recipients on a single message
        /// </summary>
        /// <param name="pOutputFilePath"></param>
        /// <param name="pWavFiles"></param>
        /// <returns></returns>
        private bool ConcatenateWavFilesWithBeeps(out string pOutputFilePath, params string[] pWavFiles)
        {
            Logger.LogMethodEntry("ConcatenateWavFilesWithBeeps", "VoiceMessages");
            // The output path is allocated before the empty check, so it is queued for cleanup
            // even when nothing is written.
            pOutputFilePath = AllocateNewTemporaryFile("wav");
            if (!pWavFiles.Any())
            {
                Logger.Log("(error) ConcatenateWavFilesWithBeeps passed an empty list of file names on VoiceMessages.cs", true, true);
                return false;
            }
            //get rid of the target if it's already there.
            if (File.Exists(pOutputFilePath))
            {
                try
                {
                    File.Delete(pOutputFilePath);
                }
                catch (Exception ex)
                {
                    Logger.Log("(error) deleting file target in ConcatenateWavFilesWithBeeps on VoiceMessages.cs:" + ex, true, true);
                    //tough to move forward here
                    return false;
                }
            }

            //if only one file get out early
            if (pWavFiles.Count() == 1)
            {
                try
                {
                    File.Copy(pWavFiles[0], pOutputFilePath);
                }
                catch (Exception ex)
                {
                    Logger.Log("(error) unable to copy file in single file case in ConcatenateWavFilesWithBeeps on VoiceMessages.cs:" + ex, true, true);
                    //tough to move forward here
                    return false;
                }
                return true;
            }
            //concatenate with the wav tools utility putting beeps between the concatenated wavs for mutliple messages
            StringBuilder CommandLine = new StringBuilder();
            // Every file except the last is followed by the beep file, e.g. three inputs give "a
            // beep b beep c out".
            for (int i = 0; i < pWavFiles.Count() - 1; i++)
            {
                // Only files before the last are checked for existence; the last path is passed to
                // wavcat unchecked.
                if (!File.Exists(pWavFiles[i]))
                {
                    Logger.Log("(error) invalid wav file path passed to ConcatenateWavFilesWithBeeps on VoiceMessage.cs:" + pWavFiles[i], true, true);
                    return false;
                }
                CommandLine.Append("\"");
                CommandLine.Append(pWavFiles[i]);
                CommandLine.Append("\"");
                CommandLine.Append(" ");
                CommandLine.Append("\"");
                CommandLine.Append(PathToBeepFile);
                CommandLine.Append("\"");
                CommandLine.Append(" ");
            }
            CommandLine.Append("\"");
            CommandLine.Append(pWavFiles[pWavFiles.Count() - 1]);
            CommandLine.Append("\"");
            CommandLine.Append(" ");
            CommandLine.Append("\"");
            CommandLine.Append(pOutputFilePath);
            CommandLine.Append("\"");
            CommandLine.Append(" ");
            Process BuildWav = new Process();
            ProcessStartInfo DetailedInfo = new ProcessStartInfo
            {
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = Directory.GetParent(PathToBeepFile) + "\\" + "wavcat",
                Arguments = CommandLine.ToString()
            };
            BuildWav.StartInfo = DetailedInfo;
            try
            {
                BuildWav.Start();
                BuildWav.WaitForExit(60000);
            }
            catch (Exception ex)
            {
                Logger.Log("(error) executing wav cat command in ConcatenateWavFilesWithBeeps on VoiceMessages.cs:" + ex, true, true);
                return false;
            }
            //we wait for the process to end so the output file is complete before it is used, but no longer than a
            //minute: a hidden wavcat that keeps its banner open never ends, and an unbounded wait would lock up.
            return true;
        }
        /// <summary>
        /// Build the sample header for the email message so that we can inject message information into the outgoing EML
        /// </summary>
        /// <param name="pPathToWavFile">Path To the temporary wav file</param>
        /// <param name="pToAddress">SMTP Address</param>
        /// <param name="pToDisplayName">Readable name used by Unity to locate this mailbox</param>
        /// <param name="pFromAddress">For remote users, send this as the FQDN, Unity will resolve it as needed</param>
        /// <param name="pSubject">Message Subject</param>
        /// <param name="pIsUrgent">Search databases for relevant flags</param>
        /// <param name="pIsRead">Search databases for relevant flags</param>
        /// <param name="pIsPrivate">Search databases for relevant flags</param>
        /// <param name="pIsSecure">Search databases for relevant flags</param>
        /// <param name="pCallerAni">Search databases for relevant flags</param>
        /// <param name="pArrivalTime">Search databases for relevant flags</param>
        /// <param name="pMessageId">Unique message id that Unity Multiple Connections version 8x can user to support greeting plays</param>
        /// <returns></returns>
        private bool ConstructEmlFile_Unity(string pPathToWavFile, string pToAddress, string pToDisplayName, string pFromAddress, string pSubject, bool pIsUrgent, bool pIsRead,
                                              bool pIsPrivate, bool pIsSecure, string pCallerAni, DateTime pArrivalTime, string pMessageId = "", string pMailstoreName="")
        {
            Logger.LogMethodEntry("ConstructEmlFile_Unity", "VoiceMessages");
            Mime MyMime = new Mime();
            if (!MyMime.UnlockComponent("CHILKAT_UNLOCK_CODE"))
            {
                Logger.Log("(error) unlocking the Chilkat MIME library in ConstructEmlFile_Unity on VoiceMessages.cs:" + _mailMan.LastErrorText, true, true);
                return false;
            }

            Email NewMessage = new Email();
            if (string.IsNullOrEmpty(pPathToWavFile) || (!File.Exists(pPathToWavFile)))
            {
                Logger.Log("(error) Path to wav file not valid in ConstructEmlFile_Unity on VoiceMessage.cs:" + pPathToWavFile, true, true);
                return false;
            }
            if (!MyMime.SetBodyFromFile(pPathToWavFile))
            {
                Logger.Log("(error) constructing eml file in ConstructEmlFile_Unity on VoiceMessage.cs:" + MyMime.LastErrorText, true, true);
                return false;
            }
            // Clearing disposition and filename makes the wav the message body instead of a named
            // attachment.
            MyMime.Disposition = ""; //get rid of the disposition attachment
            MyMime.Filename = ""; //and the filename
            var MimeText = MyMime.GetMime();
            MyMime.Dispose();
            if (!NewMessage.SetFromMimeText(MimeText))
            {
                Logger.Log("(error) loading email from MIME text in ConstructEmlFile_Unity on VoiceMessages.cs:" + NewMessage.LastErrorText, true, true);
                return false;
            }

            if (pIsSecure)
            {
                NewMessage.AddHeaderField("X-CalranexUnity-Secure", "1");
            }
            else
            {
                NewMessage.RemoveHeaderField("X-CalranexUnity-Secure");
            }

            NewMessage.AddHeaderField("X-CalranexUnity-Status", pIsRead ? "READ" : "NEW");

            NewMessage.AddHeaderField("Importance", pIsUrgent ? "High" : "Normal");

            NewMessage.AddHeaderField("Sensitivity", pIsPrivate ? "Private" : "None");

            // This system sender is used when no sender SMTP address was resolved, so the message
            // arrives as from an outside caller.
            var FromSmtp = ("unityconnection@" + GlobalItems.CurrentConnectionServer.PrimaryLocationDomainName).Trim();

            //for remote user support, the from address will now be an FQDN rather than an SMTPAddress
            NewMessage.From = string.IsNullOrEmpty(pFromAddress) ? FromSmtp : pFromAddress;

            NewMessage.AddHeaderField("X-CalranexUnity-CallerANI", pCallerAni);
            NewMessage.AddHeaderField("X-CalranexUnity-MessageType", "Voice");

            var FormattedArrivalDate = ConstructRegionIndependantMessageDate(pArrivalTime);
            NewMessage.AddHeaderField("Date", FormattedArrivalDate);

            NewMessage.Subject = pSubject;

            NewMessage.AddTo(pToDisplayName, pToAddress);

            // The default is a generated Message-ID; it is turned off only when the original id is
            // sent below.
            _mailMan.AutoGenMessageId = true;

            //you can't have any duplicate MessageIds in 8X of Connection or it does nothing but send error responses back
            if (!string.IsNullOrEmpty(pMessageId) && !string.IsNullOrEmpty(pMailstoreName) && _connectionServer.IsConnectionVersionAtLeast(8, 6, 0, 50, 0) && !AllowDuplicateMessages)
            {
                if (IsMessageIdPresentInMailstore(pMessageId, pMailstoreName))
                {
                    Logger.Log("    MessageId is present in mailstore and duplicates are not enabled, skipping message:" + pMessageId, true, true);
                    // A skipped duplicate returns true so the caller does not treat it as a
                    // failure.
                    return true;
                }
                _mailMan.AutoGenMessageId = false;
                NewMessage.AddHeaderField("Message-ID", pMessageId);
            }

            return SendMailToConnectionServer(NewMessage);
        }
        #endregion

        #endregion

    }
}
