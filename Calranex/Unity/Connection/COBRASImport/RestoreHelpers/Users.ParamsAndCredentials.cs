/*
 * Restores users from a directory backup by adding parameters to a user restore command and by
 * rewriting their credentials on the destination Connection server. The Add* helpers read one
 * backed-up DataRow and append parameters to the command held by pDb. They never start or run that
 * command, so the caller must start it before calling them and execute it afterwards. Which
 * parameters get added depends on the shared static
 * DirectoryBackupDatabaseFunctions.BackedUpUnityVersion (a Connection or a Unity backup, and its
 * version) and on BackedupDatabaseRev. The credential methods read the user's row back out of the
 * backup, then run csp_credentialmodify through
 * GlobalItems.DestinationConnectionServer.DatabaseFunctions, and on success apply the user
 * password override settings.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Data;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    public partial class Users : IDisposable
    {
        /// <summary>
        /// Adds the per-user settings that only a Connection backup carries, in tiers by backup
        /// version. The tier checks are separate ifs, not else-ifs, so they stack: an 8.6 backup
        /// gets all four blocks, and a 7.x backup gets only the first.
        /// </summary>
        private void AddUserConnectionBackupSpecificItems(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow)
        {
            // Unity backups leave here, and AddUserUnityBackupSpecificItems returns early for
            // Connection backups, so for any row only one of the two methods adds parameters.
            if (!DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection) return;
            Logger.LogMethodEntry("AddUserConnectionBackupSpecificItems", this);

            //we default to all this stuff being present, only remove parameters if older version
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, true))
            {
                string lObjId;
                // Search space references are remapped to the object IDs created on the
                // destination. When GetNewObjectId fails, the parameter is simply left off the
                // command.
                if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["SearchByExtensionSearchSpaceObjectID"].ToString(), UnityObjectType.Searchspace, out lObjId))
                    pDb.AddCommandParam("pSearchByExtensionSearchSpaceObjectID", IfxType.Char, lObjId);

                if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["SearchByNameSearchSpaceObjectID"].ToString(), UnityObjectType.Searchspace, out lObjId))
                    pDb.AddCommandParam("pSearchByNameSearchSpaceObjectID", IfxType.Char, lObjId);

                // Values are passed as the column's ToString text even for Boolean and Integer
                // parameters, so a DBNull column arrives as an empty string.
                pDb.AddCommandParam("pAddress", IfxType.LVarChar, pRow["Address"].ToString());
                pDb.AddCommandParam("pAltFirstName", IfxType.VarChar, pRow["AltFirstName"].ToString());
                pDb.AddCommandParam("pAltLastName", IfxType.VarChar, pRow["AltLastName"].ToString());
                pDb.AddCommandParam("pAnnounceUpcomingMeetings", IfxType.Boolean, pRow["AnnounceUpcomingMeetings"].ToString());
                pDb.AddCommandParam("pAssistantRowsPerPage", IfxType.Integer, pRow["AssistantRowsPerPage"].ToString());
                pDb.AddCommandParam("pBuilding", IfxType.VarChar, pRow["Building"].ToString());
                pDb.AddCommandParam("pCity", IfxType.VarChar, pRow["City"].ToString());
                pDb.AddCommandParam("pClientMatterCode", IfxType.VarChar, pRow["ClientMatterCode"].ToString());
                pDb.AddCommandParam("pConfirmDeleteMessage", IfxType.Boolean, pRow["ConfirmDeleteMessage"].ToString());

                // Only the four timing parameters (this one, the two skip times and
                // SpeechIncompleteTimeout) pass the extra true argument. The Unity-backup method
                // passes it for the same columns, so keep the two in step.
                pDb.AddCommandParam("pCommandDigitTimeout", IfxType.Integer, pRow["CommandDigitTimeout"].ToString(), true);
                pDb.AddCommandParam("pConfirmationConfidenceThreshold", IfxType.Integer, pRow["ConfirmationConfidenceThreshold"].ToString());
                pDb.AddCommandParam("pConversationVUI", IfxType.VarChar, pRow["ConversationVUI"].ToString());
                // Several column names differ from their parameter names (ContinuousAdd,
                // NameConfWhenAddressing, SaveMessagesOnHangup, SkipAheadTime, SkipBackTime,
                // SayMessageNumberAfter). Match on the column name when adding or moving a line.
                pDb.AddCommandParam("pContinuousAddMode", IfxType.Boolean, pRow["ContinuousAdd"].ToString());
                pDb.AddCommandParam("pCountry", IfxType.VarChar, pRow["Country"].ToString());
                pDb.AddCommandParam("pDelayAfterGreeting", IfxType.Integer, pRow["DelayAfterGreeting"].ToString());
                pDb.AddCommandParam("pDepartment", IfxType.VarChar, pRow["Department"].ToString());
                // This value comes from a CUC_-prefixed column, unlike its neighbours.
                pDb.AddCommandParam("pDeletedMessageSortOrder", IfxType.Integer, pRow["CUC_DeletedMessagesSortOrder"].ToString());
                pDb.AddCommandParam("pEmployeeID", IfxType.VarChar, pRow["EmployeeID"].ToString());
                pDb.AddCommandParam("pEnablePersonalRules", IfxType.Boolean, pRow["EnablePersonalRules"].ToString());
                pDb.AddCommandParam("pEnableTTS", IfxType.Boolean, pRow["EnableTTS"].ToString());
                pDb.AddCommandParam("pEnableVisualMessageLocator", IfxType.Boolean, pRow["EnableVisualMessageLocator"].ToString());
                pDb.AddCommandParam("pInboxAutoRefresh", IfxType.Integer, pRow["InboxAutoRefresh"].ToString());
                pDb.AddCommandParam("pInboxAutoResolveMessageRecipients", IfxType.Boolean, pRow["InboxAutoResolveMessageRecipients"].ToString());
                pDb.AddCommandParam("pInboxMessagesPerPage", IfxType.Integer, pRow["InboxMessagesPerPage"].ToString());
                pDb.AddCommandParam("pInitials", IfxType.VarChar, pRow["Initials"].ToString());
                pDb.AddCommandParam("pJumptoMessagesOnLogin", IfxType.Boolean, pRow["JumptoMessagesOnLogin"].ToString());
                pDb.AddCommandParam("pManager", IfxType.VarChar, pRow["Manager"].ToString());
                pDb.AddCommandParam("pMessageLocatorSortOrder", IfxType.Integer, pRow["MessageLocatorSortOrder"].ToString());
                pDb.AddCommandParam("pNameConfirmation", IfxType.Boolean, pRow["NameConfWhenAddressing"].ToString());
                pDb.AddCommandParam("pPCAAddressBookRowsPerPage", IfxType.Integer, pRow["PCAAddressBookRowsPerPage"].ToString());
                pDb.AddCommandParam("pPCAHomePage", IfxType.LVarChar, pRow["PCAHomePage"].ToString());
                pDb.AddCommandParam("pPostalCode", IfxType.VarChar, pRow["PostalCode"].ToString());
                pDb.AddCommandParam("pRecordUnknownCallerName", IfxType.Boolean, pRow["RecordUnknownCallerName"].ToString());
                pDb.AddCommandParam("pRingPrimaryPhoneFirst", IfxType.Boolean, pRow["RingPrimaryPhoneFirst"].ToString());
                pDb.AddCommandParam("pSaveMessageOnHangup", IfxType.Boolean, pRow["SaveMessagesOnHangup"].ToString());
                // SendMessageOnHangup is sent as an Integer, while the save-on-hangup setting just
                // above it is a Boolean.
                pDb.AddCommandParam("pSendMessageOnHangup", IfxType.Integer, pRow["SendMessageOnHangup"].ToString());
                pDb.AddCommandParam("pSkipForwardTime", IfxType.Integer, pRow["SkipAheadTime"].ToString(), true);
                pDb.AddCommandParam("pSkipReverseTime", IfxType.Integer, pRow["SkipBackTime"].ToString(), true);
                pDb.AddCommandParam("pSpeechCompleteTimeout", IfxType.Integer, pRow["SpeechCompleteTimeout"].ToString());
                pDb.AddCommandParam("pSpeechConfidenceThreshold", IfxType.Integer, pRow["SpeechConfidenceThreshold"].ToString());
                pDb.AddCommandParam("pSpeechIncompleteTimeout", IfxType.Integer, pRow["SpeechIncompleteTimeout"].ToString(), true);
                pDb.AddCommandParam("pSpeechSensitivity", IfxType.Integer, pRow["SpeechSensitivity"].ToString());
                pDb.AddCommandParam("pSpeechSpeedVsAccuracy", IfxType.Integer, pRow["SpeechSpeedVsAccuracy"].ToString());
                pDb.AddCommandParam("pState", IfxType.VarChar, pRow["State"].ToString());
                pDb.AddCommandParam("pTitle", IfxType.VarChar, pRow["Title"].ToString());
                pDb.AddCommandParam("pUseDynamicNameSearchWeight", IfxType.Boolean, pRow["UseDynamicNameSearchWeight"].ToString());
                pDb.AddCommandParam("pXFerString", IfxType.VarChar, pRow["XFerString"].ToString());                
            }

            // These parameters are added on top of the 7.0 block, not instead of it.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(8, 0, 0, 0, 0, true))
            {
                pDb.AddCommandParam("pEnableExternalMessageControl", IfxType.Boolean, pRow["EnableExternalMessageControl"].ToString());
                pDb.AddCommandParam("pEnableMessageBookmark", IfxType.Boolean, pRow["EnableMessageBookmark"].ToString());
                pDb.AddCommandParam("pEnableSaveDraft", IfxType.Boolean, pRow["EnableSaveDraft"].ToString());
                pDb.AddCommandParam("pSayTotalDraftMsg", IfxType.Boolean, pRow["SayTotalDraftMsg"].ToString());
                pDb.AddCommandParam("pRetainUrgentMessageFlag", IfxType.Boolean, pRow["RetainUrgentMessageFlag"].ToString());
            }
            // The threshold compares down to the fifth version component, so 8.5.1 builds below 17
            // skip these two parameters.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(8, 5, 1, 0, 17, true))
            {
                pDb.AddCommandParam("pEncryptPrivateMessages", IfxType.Boolean, pRow["EncryptPrivateMessages"].ToString());
                pDb.AddCommandParam("pSayMessageLength", IfxType.Boolean, pRow["SayMessageLength"].ToString());
            }
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(8, 6, 0, 0, 0, true))
            {
                // The column for pSayMsgNumberAfter is SayMessageNumberAfter, not a name built
                // from the parameter.
                pDb.AddCommandParam("pAutoAdvanceMsgs", IfxType.Boolean, pRow["AutoAdvanceMsgs"].ToString());
                pDb.AddCommandParam("pSayANIAfter", IfxType.Boolean, pRow["SayANIAfter"].ToString());
                pDb.AddCommandParam("pSayMessageLengthAfter", IfxType.Boolean, pRow["SayMessageLengthAfter"].ToString());
                pDb.AddCommandParam("pSayMsgNumberAfter", IfxType.Boolean, pRow["SayMessageNumberAfter"].ToString());
                pDb.AddCommandParam("pSaySenderAfter", IfxType.Boolean, pRow["SaySenderAfter"].ToString());
                pDb.AddCommandParam("pSaySenderExtensionAfter", IfxType.Boolean, pRow["SaySenderExtensionAfter"].ToString());
            }
        }

        /// <summary>
        /// Adds the subset of the same settings that a Unity backup carries. It uses the same
        /// parameter names and the same extra true argument on the timing values as the Connection
        /// path, with the versions compared under the false flag. As with the other method, the
        /// tiers are independent ifs and accumulate: a 5.0 backup gets all three blocks.
        /// </summary>
        private void AddUserUnityBackupSpecificItems(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow)
        {
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection) return;
            Logger.LogMethodEntry("AddUserUnityBackupSpecificItems", this);

            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(4, 1, 0, 0, 0, false))
            {
                pDb.AddCommandParam("pJumptoMessagesOnLogin", IfxType.Boolean, pRow["JumptoMessagesOnLogin"].ToString());
            }
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(4, 2, 0, 0, 0, false))
            {
                pDb.AddCommandParam("pCommandDigitTimeout", IfxType.Integer, pRow["CommandDigitTimeout"].ToString(), true);
                pDb.AddCommandParam("pContinuousAddMode", IfxType.Boolean, pRow["ContinuousAdd"].ToString());
                pDb.AddCommandParam("pConfirmDeleteMessage", IfxType.Boolean, pRow["ConfirmDeleteMessage"].ToString());
                pDb.AddCommandParam("pNameConfirmation", IfxType.Boolean, pRow["NameConfWhenAddressing"].ToString());
            }
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(5, 0, 0, 0, 0, false))
            {
                pDb.AddCommandParam("pSkipForwardTime", IfxType.Integer, pRow["SkipAheadTime"].ToString(), true);
                pDb.AddCommandParam("pSkipReverseTime", IfxType.Integer, pRow["SkipBackTime"].ToString(), true);
            }
        }

        /// <summary>
        /// Sets the user's time zone, with one of three outcomes. If no zone is set, the
        /// default-zone flag is turned on. If one is set, it is translated through a Connection or
        /// a Unity mapping. If the Unity mapping fails, the code falls back to the default zone.
        /// pTimeZone is added only when the default-zone flag is 0.
        /// </summary>
        private void AddUserTimeZoneParams(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow)
        {
            Logger.LogMethodEntry("AddUserTimeZoneParams", this);
            // The empty check comes first, so ToInt only sees non-empty text. For example,
            // TimeZoneId "0" adds only pUseDefaultTimeZone = 1 and returns.
            if (string.IsNullOrEmpty(pRow["TimeZoneId"].ToString()) || pRow["TimeZoneId"].ToString().ToInt() == 0) //no timezone was ever set, set the blank
            {
                pDb.AddCommandParam("pUseDefaultTimeZone", IfxType.SmallInt, 1);
                return;
            }

            // Connection backups are mapped with GetCucTimezone. Its result is not checked, so
            // pUseDefaultTimeZone is always 0 on this path.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                pDb.AddCommandParam("pUseDefaultTimeZone", IfxType.SmallInt, 0);
                int lConnectionTimeZone = DirectoryBackupDatabaseFunctions.GetCucTimezone(pRow["TimeZoneId"].ToString().ToInt());
                pDb.AddCommandParam("pTimeZone", IfxType.Integer, lConnectionTimeZone.ToString());
                return;
            }

            //backup is from Unity
            var lUnityTzId = DirectoryBackupDatabaseFunctions.GetConnectionIdFromUnityTimezoneId(pRow["TimeZoneId"].ToString().ToLong());
            // A mapped value of 0 counts as a failed Unity conversion: the code logs a warning and
            // uses the default zone instead of sending zone 0.
            if (lUnityTzId == 0)
            {
                Logger.Log("(warning) failed converting timezone for handler with ID=" + pRow["TimeZone"]);
                pDb.AddCommandParam("pUseDefaultTimeZone", IfxType.SmallInt, 1);
                return;
            }

            // This is reached only with a non-zero mapped Unity zone.
            pDb.AddCommandParam("pUseDefaultTimeZone", IfxType.SmallInt, 0);
            pDb.AddCommandParam("pTimeZone", IfxType.Integer, lUnityTzId.ToString());
        }

        /// <summary>
        /// Adds the message menu flag, the sort orders and the stack orders for new and saved
        /// messages. Connection backups copy five CUC_ columns directly, and Unity backups decode
        /// them from one fixed-layout StackOrder string.
        /// </summary>
        private void AddUserStackOrderParams(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow)
        {
            Logger.LogMethodEntry("AddUserStackOrderParams",this);

            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                pDb.AddCommandParam("pMessageTypeMenu", IfxType.Boolean, pRow["MessageTypeMenu"].ToString());
                pDb.AddCommandParam("pNewMessageSortOrder", IfxType.SmallInt, pRow["CUC_NewMessageSortORder"].ToString());
                pDb.AddCommandParam("pSavedMessageSortOrder", IfxType.SmallInt, pRow["CUC_SavedMessageSortOrder"].ToString());
                pDb.AddCommandParam("pSavedMessageStackOrder", IfxType.VarChar, pRow["CUC_SavedMessageStackOrder"].ToString());
                pDb.AddCommandParam("pNewMessageStackOrder", IfxType.VarChar, pRow["CUC_NewMessageStackOrder"].ToString());
            }
            else
            {
                string lStackOrderStr = pRow["StackOrder"].ToString();
                // With no stack order string nothing is added, as the existing comment notes.
                if(string.IsNullOrEmpty(lStackOrderStr))
                {
                    return; //we just use the defaults in Connection
                }
                else if(lStackOrderStr.Length != 22) 
                {
                    // Any length other than 22 stops in the debugger only when one is attached. In
                    // every case it logs the string and adds none of the five parameters.
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(warning) invalid stack order string found in AddUserStackOrderParms on Users.cs:" + lStackOrderStr);
                    return;
                }
                else
                {
                    // Fixed positions are used: index 0 is the menu flag, index 3 the new-message
                    // sort, index 14 the saved-message sort, indexes 4–10 the new stack and 15–21
                    // the saved stack. The last substring ends at index 21, which is why the
                    // length must be exactly 22. The comparisons are ordinal and case-sensitive,
                    // so "y" or "l" count as false. Example: a string with 'Y' at 0, 'L' at 3 and
                    // 'F' at 14 gives menu true, new sort 1 and saved sort 2.
                    var lMsgTypeMenu = lStackOrderStr.Substring(0, 1).Equals("Y");
                    var lNewMsgOrd = lStackOrderStr.Substring(3, 1).Equals("L") ? 1 : 2;
                    var lSavedMsgOrd = lStackOrderStr.Substring(14, 1).Equals("L") ? 1 : 2;
                    var lNewMsgStack = lStackOrderStr.Substring(4, 7);
                    var lSaveMsgStack = lStackOrderStr.Substring(15, 7);

                    // Unlike the Connection branch, these values are passed as typed bool and int
                    // values rather than column text.
                    pDb.AddCommandParam("pMessageTypeMenu", IfxType.Boolean, lMsgTypeMenu);
                    pDb.AddCommandParam("pNewMessageSortOrder", IfxType.SmallInt, lNewMsgOrd);
                    pDb.AddCommandParam("pSavedMessageSortOrder", IfxType.SmallInt, lSavedMsgOrd);
                    pDb.AddCommandParam("pSavedMessageStackOrder", IfxType.VarChar, lSaveMsgStack);
                    pDb.AddCommandParam("pNewMessageStackOrder", IfxType.VarChar, lNewMsgStack);
                }
            }
        }

        /// <summary>
        /// Maps the user's exit action. Any action other than EXIT_CALL is copied unchanged.
        /// EXIT_CALL is rewritten as EXIT_CONVERSATION with a target that is either a mapped
        /// conversation name or a remapped handler object ID. When mapping fails, a warning is
        /// logged and no exit parameters are added at all.
        /// </summary>
        private void AddUserExitActionParams(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow)
        {
            Logger.LogMethodEntry("AddUserExitActionParams", this);

            //if the user wasn't configured for EXIT_CALL, we're done.
            if (pRow["ExitAction"].ToString().ToInt() != (int)UnityConversationShortcut.EXIT_CALL)
            {
                // No target parameters are added on this path.
                pDb.AddCommandParam("pExit_Action", IfxType.Integer, pRow["ExitAction"].ToString());
                return;
            }
            
            //if the user was configured for a conversation, map the handler name
            var lDbExitObjectIDType = DirectoryBackupDatabaseFunctions.GetTargetObjectType(pRow["ExitObjectIDType"].ToString(), true);
            // The conversation name is mapped before branching because both later branches pass it
            // as pExit_TargetConversation.
            var lCxnConvName = DirectoryBackupDatabaseFunctions.GetConnectionConvNameFromUnityConvName(pRow["ExitConversation"].ToString());

            // For a conversation target, all three parameters are added only when the name maps to
            // a non-empty Connection name, and the handler parameter gets the literal text "NULL".
            // Otherwise the warning leaves pExit_Action off the command entirely.
            if (lDbExitObjectIDType == UnityObjectType.CONVERSATION)
            {
                if (lCxnConvName.Length > 0)
                {
                    pDb.AddCommandParam("pExit_Action", IfxType.Integer, (int)UnityConversationShortcut.EXIT_CONVERSATION);
                    pDb.AddCommandParam("pExit_TargetConversation", IfxType.Char, lCxnConvName);
                    pDb.AddCommandParam("pExit_TargetHandlerObjectID", IfxType.Char, "NULL");
                }
                else
                {
                    Logger.Log("(warning) unable to map conversation name for ExitAction for this user in AddUserExitActionParams");
                }
                return;
            }

            //otherwise the user was configured for a special destination reference
            string lNewObjId;
            // For any other target type, the backed-up ExitObjectID is looked up under the object
            // type resolved above.
            var lDbSpecialDestObjId = pRow["ExitObjectID"].ToString();
            if(!DirectoryBackupDatabaseFunctions.GetNewObjectId(lDbSpecialDestObjId, lDbExitObjectIDType, out lNewObjId))
            {
                Logger.Log("(warning) could not resolve the exit destination ObjectID reference for this subscriber");
                return;
            }
            
            // This uses the same action value as the conversation branch, with the mapped
            // conversation name passed whatever its length.
            pDb.AddCommandParam("pExit_Action", IfxType.Integer, (int)UnityConversationShortcut.EXIT_CONVERSATION);
            pDb.AddCommandParam("pExit_TargetConversation", IfxType.Char, lCxnConvName);
            // An empty mapped ID is sent as the text "NULL", matching the conversation branch.
            if (lNewObjId.Length == 0) lNewObjId = "NULL";
            pDb.AddCommandParam("pExit_TargetHandlerObjectID", IfxType.Char, lNewObjId);
        }

        /// <summary>
        /// Reads the mailbox user's backed-up Subscribers row and restores its credentials.
        /// Connection backups restore the phone PIN and the web password, while Unity backups
        /// restore only the PIN.
        /// </summary>
        private void UpdateSubscriberCredentials(string pMdbUserObjectId, string pCxnUserObjectId)
        {
            Logger.LogMethodEntry("UpdateSubscriberCredentials",this);

            DataTable dt;

            // Revision 43 and above add the two credential policy columns. UpdatePhonePin_Cxn
            // reads PWCredentialPolicyId under the same >= 43 test, so both tests must change
            // together, because reading a column that is not in the table throws.
            var lSql = DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 43 ?
                "Select ObjectId," +
                "PWHashSeed, PWDTMF," +
                "WebPW," +
                "PWCantChange, PWMustChange, PWDoesntEXpire, " +
                "WebPWCantChange, WebPWMustChange, WebPWDoesntExpire," +
                "WebCredentialPolicyId,PWCredentialPolicyId " +
                "from Subscribers WHERE ObjectId=?" :
                "Select ObjectId," +
                "PWHashSeed, PWDTMF," +
                "WebPW," +
                "PWCantChange, PWMustChange, PWDoesntEXpire, " +
                "WebPWCantChange, WebPWMustChange, WebPWDoesntExpire " +
                "from Subscribers WHERE ObjectId=?";
            
            // pMdbUserObjectId is bound to the single ? placeholder.
            var lRes = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(lSql, out dt, true, pMdbUserObjectId);

            // Exactly one row is required. A missing or duplicated ObjectId logs an error and
            // skips every credential update for this user.
            if (!lRes.Successful || dt.Rows.Count != 1)
            {
                Logger.Log("(error) fetching backed up user data in UpdateSubscriberCredentials on Users.cs:" + lRes.ToString());
                return;
            }

            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                UpdatePhonePin_Cxn(dt.Rows[0],pCxnUserObjectId);
                UpdateGuiPw_Cxn(dt.Rows[0],pCxnUserObjectId);
            }
            else
            {
                UpdatePhonePin_Unity(dt.Rows[0],pCxnUserObjectId);
            }
        }

        /// <summary>
        /// Users without a mailbox come from CUC_AdminUsers, which has no phone PIN columns, so
        /// only the web password is restored. This happens whether the backup came from Connection
        /// or from Unity.
        /// </summary>
        private void UpdateUserWithoutMailboxCredentials(string pMdbUserObjectId, string pCxnUserObjectId)
        {
            Logger.LogMethodEntry("UpdateUserWithoutMailboxCredentials", this);
            
            DataTable dt;
            const string lSql = "Select PWHashSeed,WebCredentialPolicyId, ObjectId,WebPW, WebPWCantChange, WebPWMustChange, WebPWDoesntExpire " +
                    "from CUC_AdminUsers WHERE ObjectId=?";
            
            var lRes = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(lSql, out dt, true, pMdbUserObjectId);

            // As with mailbox users, anything other than exactly one row logs an error and
            // restores nothing.
            if (!lRes.Successful || dt.Rows.Count != 1)
            {
                Logger.Log("(error) fetching backed up user data in UpdateUserWithoutMailboxCredentials on Users.cs:" + lRes);
                return;
            }

            UpdateGuiPw_Cxn(dt.Rows[0], pCxnUserObjectId);
        }
        
        /// <summary>
        /// Restores the phone PIN from a Connection backup. It passes the stored hash through with
        /// a salt and a hash detail chosen from the backup, then applies the override settings only
        /// if the procedure succeeds.
        /// </summary>
        private void UpdatePhonePin_Cxn(DataRow pRow, string pCxnUserObjectId)
        {
            Logger.Log("        Updating subscriber phone PIN from Connection backup");

            // This works on the destination server's database object, not on the pDb passed to the
            // Add* helpers.
            var lDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
        
            // The version check comes before StartNewCommand, so older destinations get no command
            // started at all.
            if (!GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(7, 1, 3, 0, 0))
            {
                Logger.Log("    Skipping PIN restore - target Connection server is less than 7.1(3)");
                return;
            }

            lDb.StartNewCommand("csp_credentialmodify",true);
            lDb.AddCommandParam("pUserObjectId", IfxType.Char, pCxnUserObjectId);
            lDb.AddCommandParam("pCredentialType", IfxType.Integer, 4);
            lDb.AddCommandParam("pEncryptedCredentials", IfxType.VarChar, pRow["PWDTMF"].ToString());
            //store seeds for PW and DTMF with the ObjectID if an alt salt is not already set (seed hashing changed from 7x to 8x)
            lDb.AddCommandParam("pEncryptionType", IfxType.Integer, (int)ConnectionAdoNetDatabaseFunctions.CredentialEncryptionType.Seeded);
            // Example: a seed longer than 10 characters is passed as it is, while a seed of 10
            // characters or fewer, including an empty one, is replaced by the row's ObjectId.
            if(pRow["PWHashSeed"].ToString().Length > (3*3)+1) //3 chunks of 3 digits plus the delimiters
            {
                lDb.AddCommandParam("pAltSalt", IfxType.VarChar, pRow["PWHashSeed"].ToString());    
            }
            else
            {   //remove braces, remove dashs, to get the Connection 8-style altsalt (recommended)    
                lDb.AddCommandParam("pAltSalt", IfxType.VarChar, pRow["ObjectId"].ToString().RemoveBraces());    
            }
            // Backups whose major version is 1 are flagged as Md5, and every other major version
            // as Sha512.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.Major == 1)
            {
                lDb.AddCommandParam("pEncryptionDetail", IfxType.Integer, (int)ConnectionAdoNetDatabaseFunctions.CredentialEncryptionDetail.Md5);
            }
            else
            {
                lDb.AddCommandParam("pEncryptionDetail", IfxType.Integer, (int)ConnectionAdoNetDatabaseFunctions.CredentialEncryptionDetail.Sha512);
            }
                
            // Can't-change wins: when it is true, must-change is forced to false, so the two are
            // never sent both true.
            var lCantChange = pRow["PWCantChange"].ToString().ToBool();
            lDb.AddCommandParam("pCantChange", IfxType.Boolean, lCantChange);
            if (lCantChange) lDb.AddCommandParam("pCredMustChange", IfxType.Boolean, false);
            else lDb.AddCommandParam("pCredMustChange", IfxType.Boolean, pRow["PWMustChange"].ToString());

            lDb.AddCommandParam("pDoesntExpire", IfxType.Boolean, pRow["PWDoesntEXpire"].ToString());

            // This matches the revision test that chose the SELECT columns. When the policy ID
            // can't be remapped, the parameter is omitted.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 43)
            {
                string lNewId;
                if(DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["PWCredentialPolicyId"].ToString(), UnityObjectType.CredentialPolicy, out lNewId))
                    lDb.AddCommandParam("pCredentialPolicyObjectId", IfxType.VarChar, lNewId);
            }

            // On failure the error is logged and the override settings are not applied.
            var lRes = lDb.ExecuteProc();
            if (!lRes.Successful)
            {
                Logger.Log("(error) failed updating user's PIN credentials in UpdatePhonePin on Users.cs:" + lRes);
                return;
            }

            ApplyUserPwOverrideSettings(pCxnUserObjectId, (int)CredentialType.TUI);
        }
        
        /// <summary>
        /// Restores the phone PIN from a Unity backup. The hash kind is chosen from the length of
        /// the stored hex text: 32 characters, an MD5 digest, is sent as unseeded, and 40
        /// characters, a SHA-1 digest, is sent as seeded. No alt salt or credential policy is
        /// passed on this path.
        /// </summary>
        private void UpdatePhonePin_Unity(DataRow pRow, string pCxnUserObjectId)
        {
            Logger.Log("        Updating subscriber phone PIN from Unity backups", true, false);
            
            var lDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;


            if (!GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(7, 1, 3, 0, 0))
            {
                Logger.Log("    Skipping PIN restore - target Connection server is less than 7.1(3)");
                return;
            }

            lDb.StartNewCommand("csp_credentialmodify", true);
            lDb.AddCommandParam("pUserObjectId", IfxType.Char, pCxnUserObjectId);
            lDb.AddCommandParam("pCredentialType", IfxType.Integer, 4);
            lDb.AddCommandParam("pEncryptedCredentials", IfxType.VarChar, pRow["PWDTMF"].ToString());
            if (pRow["PWDTMF"].ToString().Length == 32)
            {
                lDb.AddCommandParam("pEncryptionType", IfxType.Integer, (int)ConnectionAdoNetDatabaseFunctions.CredentialEncryptionType.Md5NoSeed);
            }
            else if (pRow["PWDTMF"].ToString().Length == 40)
            {
                // The Sha1 detail is added only for backups of 7.0 and above, so earlier
                // 40-character hashes go without pEncryptionDetail.
                lDb.AddCommandParam("pEncryptionType", IfxType.Integer, (int)ConnectionAdoNetDatabaseFunctions.CredentialEncryptionType.Seeded);
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, false))
                {
                    lDb.AddCommandParam("pEncryptionDetail", IfxType.Integer, (int)ConnectionAdoNetDatabaseFunctions.CredentialEncryptionDetail.Sha1);
                }
            }
            else
            {
                // Any other length, including an empty PWDTMF, logs a warning and returns before
                // ExecuteProc, so no PIN is changed.
                Logger.Log("(warning) DTMF Password field has an invalid number of characters and does not correspond to an MD5 or SHA1 PW hash");
                return;
            }

            var lCantChange = pRow["PWCantChange"].ToString().ToBool();
            lDb.AddCommandParam("pCantChange", IfxType.Boolean, lCantChange);
            // As in the Connection path, a can't-change PIN always has must-change forced to
            // false.
            if (lCantChange) lDb.AddCommandParam("pCredMustChange", IfxType.Boolean, false);
            else lDb.AddCommandParam("pCredMustChange", IfxType.Boolean, pRow["PWMustChange"].ToString());

            lDb.AddCommandParam("pDoesntExpire", IfxType.Boolean, pRow["PWDoesntEXpire"].ToString());

            var lRes = lDb.ExecuteProc();
            if (!lRes.Successful)
            {
                Logger.Log("(error) failed updating user's PIN credentials in UpdatePhonePin on Users.cs:" + lRes.ToString());
                return;
            }

            // This runs only after the procedure has succeeded.
            ApplyUserPwOverrideSettings(pCxnUserObjectId, (int)CredentialType.TUI);
        }
    }
}
