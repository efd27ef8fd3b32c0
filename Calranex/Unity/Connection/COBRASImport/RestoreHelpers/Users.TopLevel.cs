/*
 * Copies user records from the directory backup database into the destination Connection database
 * by calling its stored procedures. RestoreUserRoles reads a semicolon-delimited role list and
 * creates one policy per role that resolves by name. UpdateSubscriberTopLevel reads one
 * Subscribers row and queues the recorded name. It restores the fax number, then builds one long
 * csp_subscribermodify (or template) command in which FormUserOverrides.Default values win over
 * backup values. UpdateUserWithoutMailboxTopLevel does the same for CUC_AdminUsers rows through
 * csp_usermodify. Each command is built on the destination DatabaseFunctions object in the order
 * StartNewCommand, AddCommandParam, ExecuteProc.
 */
using System;
using System.Data;
using System.Linq;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// Restore helper for users and related items
    /// </summary>
    public partial class Users : IDisposable
    {
        /// <summary>
        /// Restores any role assignments for the user
        /// </summary>
        /// <param name="pMdbUserObjectId"></param>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pAlias"></param>
        /// <param name="pUserWithoutMailbox">when true, the search for roles in the MDB is sent to the CUC_AdminUsers table</param>
        private void RestoreUserRoles(string pMdbUserObjectId, string pCxnUserObjectId, string pAlias, bool pUserWithoutMailbox = false)
        {
            // Both version gates below return before anything is written to the destination. The
            // database revision is checked first, then the backed up product version.
            Logger.LogMethodEntry("RestoreUserRoles", this);
            Logger.Log("    Restoring roles for user with alias=" + pAlias, true);
            // Backups whose database revision is below 47 end the role restore here with only a
            // log line.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev < 47)
            {
                Logger.Log("        Backup is using a MDB file definition piror to 47 - no role details to restore", true);
                return;
            }

            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 1) == false)
            {
                Logger.Log("        Version of backup is not at least 7.0(1) of Connection - no role details to be restored.", true);
                return;
            }
            // get the roles listed for this user in the backup
            string findRolesQuery = "SELECT Roles FROM Subscribers WHERE ObjectID=?";
            // Users without a mailbox keep their Roles column in CUC_AdminUsers rather than
            // Subscribers, so only the table name changes and the same single ObjectID parameter
            // is bound.
            if (pUserWithoutMailbox)
            {
                findRolesQuery = "SELECT Roles FROM CUC_AdminUsers WHERE ObjectID=?";
            }
            string rolesDelimitedList = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(findRolesQuery, true, "",
                pMdbUserObjectId);
            // A null or empty Roles value means nothing to restore, so no lookup or procedure call
            // is made.
            if (string.IsNullOrEmpty(rolesDelimitedList))
            {
                Logger.Log("       User not associated with any roles in backup", true, true);
                return;
            }
            // The list is split on semicolons, so "A;B" gives two passes through the loop. A
            // trailing semicolon yields an empty name, which goes through the same lookup as any
            // other.
            string[] pieces = rolesDelimitedList.Split(';');
            foreach (string rolename in pieces)
            {
                Logger.Log("        Adding role=" + rolename, true);
                ConnectionAdoNetDatabaseFunctions database = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
                // Roles are matched by name on the destination, because backup role ObjectIDs do
                // not carry over. The lookup runs before StartNewCommand, so it happens between
                // commands rather than inside one.
                string roleObjectId = database.GetSingleValueFromQuery("Select ObjectID from vw_Role where RoleName=?", false, "", rolename);
                if (string.IsNullOrEmpty(roleObjectId))
                {
                    Logger.Log("(error) role not found in vw_role by name=" + rolename, true, true);
                    // A name that does not resolve skips only that role; the remaining names in
                    // the list are still processed.
                    continue;
                }

                // Each role gets its own csp_PolicyCreate call linking the destination user
                // ObjectID to the resolved role ObjectID.
                database.StartNewCommand("csp_PolicyCreate");
                database.AddCommandParam("pUserObjectId", IfxType.Char, pCxnUserObjectId);
                database.AddCommandParam("pRoleObjectId", IfxType.LVarChar, roleObjectId);
                string errorText;
                DbFetchResult result = database.ExecuteProc(out errorText);
                if (result.Successful == false)
                {
                    // A failed call is logged and the loop moves on, so one failure does not stop
                    // the other roles.
                    Logger.Log("(error) adding role in RestoreUserRoles on Users.cs:" + result.ToString(), true, true);
                    continue;
                }
                Logger.Log("        role added.", true);
            }
        }

        /// <summary>
        /// Create the top level user objects in the Connection database
        /// </summary>
        /// <param name="pMdbUserObjectId"></param>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pAlias"></param>
        /// <param name="pIsTemplate"></param>
        /// <remarks>MDB top level user data represents the parameters to an update of a user in Cxn, that is, the opposite of the list command
        /// if there is ever a problem with the database add or tables changing, this might just be calling the wrong procedure or parameters</remarks>
        private void UpdateSubscriberTopLevel(string pMdbUserObjectId, string pCxnUserObjectId, string pAlias, bool pIsTemplate)
        {
            /* IMPORTANT NOTES ON THE WRITING OF SUBSCRIBERS
             * csp_SubscriberModify Requires the tables SubscriberDistributionListMap and SubscriberMsgAddresses to be loaded first
             * SubscriberMsgAddresses requires pDirectoryID is the ObjectID of the primary directory.  Cxn cannot add subscribers to another directory
             * Generally speaking messaging account stuff is handled in other areas.
             */
            Logger.LogMethodEntry("UpdateSubscriberTopLevel", this);
            // The backup row is read in full here, and the destination procedure call is assembled
            // later from its columns.
            Logger.Log("        Restoring top level data for alias=" + pAlias);
            ConnectionAdoNetDatabaseFunctions database = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            #region PULL THE DATA, ASSIGN THE STREAMS

            // pull all the data, since there are so many parameters for csp_SubscriberModify
            DataTable subscribersDataTable;
            string findSubscribersSql = "SELECT * FROM subscribers WHERE ObjectID=?";
            // The backup is queried with the backup's own ObjectID, while every destination
            // parameter uses pCxnUserObjectId.
            DbFetchResult result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(findSubscribersSql, out subscribersDataTable, true,
                pMdbUserObjectId);
            if (result.Successful == false)
            {
                Logger.Log("(error) fetching backed up user data in UpdateSubscriberTopLevel on Users.cs:" + result.ToString(), true, true);
                // If the fetch fails, nothing is queued and no procedure runs for this user.
                return;
            }
            DataRow subscriberRow = subscribersDataTable.Rows[0];
            // recorded name
            if (pIsTemplate == false && subscriberRow["VoiceName"].ToString().Length > 0)
            {
                Logger.Log("    Placing user's voice name on queue for processing", true);
                // The queued item is a query text rather than data. Single quotes in the ID are
                // doubled so it sits inside a SQL literal, for example O'x becomes O''x. The
                // column is aliased as StreamFile.
                string voiceNameStreamPath =
                    string.Format("SELECT VoiceName as StreamFile FROM Subscribers WHERE ObjectId='{0}'",
                        (pMdbUserObjectId ?? string.Empty).Replace("'", "''"));
                _recordedStreams.AddStreamToProcessingQueue(StreamObjectType.VoiceName, voiceNameStreamPath, null, "User:" + pAlias, pCxnUserObjectId,
                    UnityObjectType.Subscriber, 0, "", 0);
            }
            else
            {
                Logger.Log("    User has no recorded voice name", true);
            }
            // primary fax number
            if (pIsTemplate == false && string.IsNullOrEmpty(subscriberRow["FaxSendNumber"].ToString()) == false)
            {
                // The fax number is restored before StartNewCommand below, so it completes before
                // the modify command is begun on the shared database object.
                RestorePrimaryFaxNumber(pCxnUserObjectId, subscriberRow["FaxSendNumber"].ToString());
            }
            #endregion
            #region PARAMETERS FOR csp_SubscriberModify
            // Templates and subscribers use different procedures but receive the same parameter
            // list built below.
            if (pIsTemplate)
            {
                database.StartNewCommand("csp_subscribertemplatemodify");
            }
            else
            {
                database.StartNewCommand("csp_subscribermodify");
            }
            database.AddCommandParam("pObjectId", IfxType.Char, pCxnUserObjectId);
            // Values are passed as the string form of the row cells. A DBNull cell becomes an
            // empty string through ToString.
            database.AddCommandParam("pAddressAfterRecord", IfxType.Boolean, subscriberRow["AddressAfterRecord"].ToString());
            database.AddCommandParam("pAddressMode", IfxType.SmallInt, subscriberRow["AddressMode"].ToString());
            database.AddCommandParam("pBillingID", IfxType.VarChar, subscriberRow["BillingID"].ToString());
            database.AddCommandParam("pIsClockMode24Hour", IfxType.Boolean, subscriberRow["IsClockMode24Hour"].ToString());
            database.AddCommandParam("pConfirmDeleteDeletedMessage", IfxType.Boolean, subscriberRow["ConfirmDeleteDeletedMessage"].ToString());
            database.AddCommandParam("pConfirmDeleteMultipleMessages", IfxType.Boolean, subscriberRow["ConfirmDeleteMultipleMessages"].ToString());
            // When ConversationName is empty, no pConversationTUI parameter is added at all.
            if (subscriberRow["ConversationName"].ToString().Length > 0)
            {
                #region conversation/keymap mapping special case for 8.0

                // ConversationName in 8.0 user data with 7.x+ is for example "SUB_Alternate_AP_9-2-2011"
                // the 7.x+ backup restore name (in kaysymaps.txt) is "8_0_Alternate_AP_9-2-2011"
                // unfortunately we don't know what version backup we are working with without a massive change to the code,
                // so we will do a look up in KeyMaps and fall back to trying to find the orignal value

                String tuiFromKeymap;
                // The conditions short-circuit, so the keymap lookup only runs for revision 43 or
                // later and for names containing "_Alternate_". tuiFromKeymap is used only when
                // that lookup returns true.
                if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 43 && subscriberRow["ConversationName"].ToString().Contains("_Alternate_")
                    && DirectoryBackupDatabaseFunctions.GetNewObjectId(subscriberRow["ConversationName"].ToString(), UnityObjectType.CustomKeyMap,
                        out tuiFromKeymap))
                {
                    database.AddCommandParam("pConversationTUI", IfxType.VarChar, tuiFromKeymap);
                }
                else if (database.ConnectionConversationNameExists(subscriberRow["ConversationName"].ToString()))
                {
                    database.AddCommandParam("pConversationTUI", IfxType.VarChar, subscriberRow["ConversationName"].ToString());
                }
                else
                {
                    Logger.Log(
                        "(information) subscriber set to a conversation style that does not exist on the target Connection server installation - leaving as default",
                        true, true);
                }

                #endregion
            }

            string newCosObjectId;
            // The backup COS ObjectID is translated to the COS already restored on the
            // destination. When no mapping exists, pCOSObjectID is omitted rather than sent empty.
            if (DirectoryBackupDatabaseFunctions.GetNewObjectId(subscriberRow["COSObjectId"].ToString(), UnityObjectType.Cos, out newCosObjectId) == false)
            {
                Logger.Log("(warning) could not resolve COS reference for this subscriber - leaving at default",true,true);
            }
            else
            {
                database.AddCommandParam("pCOSObjectID", IfxType.Char, newCosObjectId);
            }
            // CreateSMTPProxyFromCorp is read from the row only for backups from version 8.5 or
            // later.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(8, 5, 0, 0, 0))
            {
                database.AddCommandParam("pCreateSMTPProxyFromCorp", IfxType.Boolean, subscriberRow["CreateSMTPProxyFromCorp"].ToString());
            }

            database.AddCommandParam("pEnableMessageLocator", IfxType.Boolean, subscriberRow["EnableMsgLocator"].ToString());
            database.AddCommandParam("pEnAltGreetDontRingPhone", IfxType.Boolean, subscriberRow["EnAltGreetDontRingPhone"].ToString());
            database.AddCommandParam("pEnAltGreetPreventMsg", IfxType.Boolean, subscriberRow["EnAltGreetPreventMsg"].ToString());
            database.AddCommandParam("pEnAltGreetPreventSkip", IfxType.Boolean, subscriberRow["EnAltGreetPreventSkip"].ToString());
            database.AddCommandParam("pFirstDigitTimeout", IfxType.Integer, subscriberRow["FirstDigitTimeout"].ToString(), true);
            database.AddCommandParam("pGreetByName", IfxType.Boolean, subscriberRow["GreetByName"].ToString());
            database.AddCommandParam("pInterDigitDelay", IfxType.Integer, subscriberRow["InterDigitDelay"].ToString(), true);
            // A set override replaces the backup value, and the same value feeds both enrollment
            // parameters. Without an override, NewMailUser from the backup feeds both.
            if (FormUserOverrides.Default.SetForSelfEnrollmentAtNextLogin.HasValue)
            {
                database.AddCommandParam("pIsSetForVMEnrollment", IfxType.Boolean, FormUserOverrides.Default.SetForSelfEnrollmentAtNextLogin.Value);
                database.AddCommandParam("pIsVMEnrolled", IfxType.Boolean, FormUserOverrides.Default.SetForSelfEnrollmentAtNextLogin.Value);
            }
            else
            {
                database.AddCommandParam("pIsSetForVMEnrollment", IfxType.Boolean, subscriberRow["NewMailUser"].ToString());
                database.AddCommandParam("pIsVMEnrolled", IfxType.Boolean, subscriberRow["NewMailUser"].ToString());
            }
            // The language is sent only if it is installed on the destination. Otherwise the
            // parameter is left out and a warning is logged.
            if (GlobalItems.DestinationConnectionServer.IsLanguageInstalled(subscriberRow["Language"].ToString()))
            {
                database.AddCommandParam("pLanguage", IfxType.Integer, subscriberRow["Language"].ToString());
            }
            else
            {
                Logger.Log(
                    "(warning) language for this subscriber is not installed on the Connection server.  Language=" + subscriberRow["Language"],
                    true, true);
            }
            // The override and backup pattern repeats here and for NDR routing and known-device
            // password skipping further down: HasValue on the override decides which source is
            // used.
            if (FormUserOverrides.Default.ListInDirectory.HasValue)
            {
                database.AddCommandParam("pListInDirectory", IfxType.Boolean, FormUserOverrides.Default.ListInDirectory.Value);
            }
            else
            {
                database.AddCommandParam("pListInDirectory", IfxType.Boolean, subscriberRow["ListInDirectory"].ToString());
            }
            // Speed and volume values, here and in pSpeed and pVolume, pass through the range
            // helpers before being sent, unlike the other integer settings.
            database.AddCommandParam("pPromptSpeed", IfxType.Integer, ForceSpeedToConnectionRange(subscriberRow["PromptSpeed"].ToString()));
            database.AddCommandParam("pPromptVolume", IfxType.Integer, ForceVolumeToConnectionRange(subscriberRow["PromptVolume"].ToString()));
            database.AddCommandParam("pRepeatMenu", IfxType.SmallInt, subscriberRow["RepeatMenu"].ToString(), true, true);
            if (FormUserOverrides.Default.SendNonDeliveryReceiptsOnFailedMessageDelivery.HasValue)
            {
                database.AddCommandParam("pRouteNDRToSender", IfxType.Boolean, FormUserOverrides.Default.SendNonDeliveryReceiptsOnFailedMessageDelivery.Value);
            }
            else
            {
                database.AddCommandParam("pRouteNDRToSender", IfxType.Boolean, subscriberRow["RouteNDRToSender"].ToString());
            }
            database.AddCommandParam("pSayAltGreetWarning", IfxType.Boolean, subscriberRow["SayAltGreetWarning"].ToString());
            database.AddCommandParam("pSayANI", IfxType.Boolean, subscriberRow["SayANI"].ToString());
            database.AddCommandParam("pSayCopiedNames", IfxType.Boolean, subscriberRow["SayCopiedNames"].ToString());
            database.AddCommandParam("pSayDistributionList", IfxType.Boolean, subscriberRow["SayDistributionList"].ToString());
            database.AddCommandParam("pSayMsgNumber", IfxType.Boolean, subscriberRow["SayMsgNumber"].ToString());
            database.AddCommandParam("pSaySender", IfxType.Boolean, subscriberRow["SaySender"].ToString());
            database.AddCommandParam("pSaySenderExtension", IfxType.Boolean, subscriberRow["SaySenderExtension"].ToString());
            database.AddCommandParam("pSayTimestampAfter", IfxType.Boolean, subscriberRow["SayTimestampAfter"].ToString());
            database.AddCommandParam("pSayTimestampBefore", IfxType.Boolean, subscriberRow["SayTimestampBefore"].ToString());
            database.AddCommandParam("pSayTotalNew", IfxType.Boolean, subscriberRow["SayTotalNew"].ToString());
            database.AddCommandParam("pSayTotalNewEmail", IfxType.Boolean, subscriberRow["SayTotalNewEmail"].ToString());
            database.AddCommandParam("pSayTotalNewFax", IfxType.Boolean, subscriberRow["SayTotalNewFax"].ToString());
            database.AddCommandParam("pSayTotalNewVoice", IfxType.Boolean, subscriberRow["SayTotalNewVoice"].ToString());
            database.AddCommandParam("pSayTotalReceipts", IfxType.Boolean, subscriberRow["SayTotalReceipts"].ToString());
            database.AddCommandParam("pSayTotalSaved", IfxType.Boolean, subscriberRow["SayTotalSaved"].ToString());
            database.AddCommandParam("pSendBroadcastMsg", IfxType.Boolean, subscriberRow["SendBroadcastMsg"].ToString());
            if (FormUserOverrides.Default.SkipPasswordWhenCallingFromKnownExtension.HasValue)
            {
                database.AddCommandParam("pSkipPasswordForKnownDevice", IfxType.Boolean, FormUserOverrides.Default.SkipPasswordWhenCallingFromKnownExtension.Value);
            }
            else
            {
                database.AddCommandParam("pSkipPasswordForKnownDevice", IfxType.Boolean, subscriberRow["SkipPasswordForKnownDevice"].ToString());
            }
            database.AddCommandParam("pSpeed", IfxType.Integer, ForceSpeedToConnectionRange(subscriberRow["Speed"].ToString()));
            database.AddCommandParam("pUpdateBroadcastMsg", IfxType.Boolean, subscriberRow["UpdateBroadcastMsg"].ToString());
            database.AddCommandParam("pUseBriefPrompts", IfxType.Boolean, subscriberRow["UseBriefPrompts"].ToString());
            database.AddCommandParam("pUseVUI", IfxType.Boolean, subscriberRow["UseVUI"].ToString());
            database.AddCommandParam("pVoiceNameRequired", IfxType.Boolean, subscriberRow["VoiceNameRequired"].ToString());
            database.AddCommandParam("pVolume", IfxType.Integer, ForceVolumeToConnectionRange(subscriberRow["Volume"].ToString()));
            // UseShortPollForCache is read only when the backup database revision is 42 or later.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 42)
            {
                database.AddCommandParam("pUseShortPollForCache", IfxType.Boolean,
                subscriberRow["UseShortPollForCache"].ToString());
            }
            // The partition comes from the backup row's NewPartitionObjectId column as is, with no
            // GetNewObjectId translation, unlike the COS and switch.
            if (subscriberRow["NewPartitionObjectId"].ToString().Length > 0)
            {
                database.AddCommandParam("pPartitionObjectId", IfxType.Char, subscriberRow["NewPartitionObjectId"].ToString());
            }
            else
            {
                // The break happens only when a debugger is attached. In normal runs the warning
                // below is the only effect, and the parameter is omitted.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Log("(warning) new partition objectId not found for user in UpdateSubscriberTopLevel on Users.cs", true, true);
            }
            String switchId;
            // Connection backups keep the switch in MediaSwitchObjectID, and other backups in
            // SwitchID. Either value is translated through the Switch mapping.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                DirectoryBackupDatabaseFunctions.GetNewObjectId(subscriberRow["MediaSwitchObjectID"].ToString(), UnityObjectType.Switch, out switchId);
            }
            else
            {
                DirectoryBackupDatabaseFunctions.GetNewObjectId(subscriberRow["SwitchID"].ToString(), UnityObjectType.Switch, out switchId);
            }
            // The mapping call's return value is not checked; an empty switchId is treated as
            // unresolved instead, and the parameter is left out.
            if (string.IsNullOrEmpty(switchId))
            {
                Logger.Log("(warning) could not resolve switch reference for this user - defaulting to the template switch reference", true,true);
            }
            else
            {
                database.AddCommandParam("pMediaSwitchObjectID", IfxType.Char, switchId);
            }
            // These helpers add further parameters to the same pending command, so they must run
            // after StartNewCommand and before ExecuteProc.
            AddUserConnectionBackupSpecificItems(database, subscriberRow);
            AddUserUnityBackupSpecificItems(database, subscriberRow);
            AddUserStackOrderParams(database, subscriberRow);
            AddUserTimeZoneParams(database, subscriberRow);
            AddUserExitActionParams(database, subscriberRow);
            // Everything queued since StartNewCommand is sent in this one call.
            result = database.ExecuteProc();
            if (result.Successful == false)
            {
                // A failure is only logged; the recorded name queued earlier stays on the queue.
                Logger.Log("(error) csp_SubscriberModify failed to execute on UpdateSubscriberTopLevel in Users.cs:" + result.ToString(), true, true);
                return;
            }
            #endregion
        }

        /// <summary>
        /// Create the top level user objects in the Connection database for users without a mailbox
        /// </summary>
        /// <param name="pMdbUserObjectId"></param>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pAlias"></param>
        private void UpdateUserWithoutMailboxTopLevel(string pMdbUserObjectId, string pCxnUserObjectId, string pAlias)
        {
            Logger.LogMethodEntry("UpdateUserWithouMailboxTopLevel", this);
            // Follows the same fetch-then-build pattern as UpdateSubscriberTopLevel, but with far
            // fewer settings because there is no mailbox.
            Logger.Log("        Restoring top level data for user without mailbox alias=" + pAlias);
            ConnectionAdoNetDatabaseFunctions database = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            DataTable userDataTable;
            string findUserSql = "SELECT * FROM CUC_AdminUsers WHERE ObjectID=?";
            // The row comes from CUC_AdminUsers, the same table RestoreUserRoles reads when
            // pUserWithoutMailbox is true.
            DbFetchResult result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(findUserSql, out userDataTable, true,
                pMdbUserObjectId);
            if (result.Successful == false)
            {
                Logger.Log("(error) fetching backed up user data in UpdateUserWithouMailboxTopLevel on Users.cs:" + result.ToString(), true, true);
                // On a fetch failure no destination command is started.
                return;
            }
            DataRow userRow = userDataTable.Rows[0];
            database.StartNewCommand("csp_usermodify");
            database.AddCommandParam("pObjectId", IfxType.Char, pCxnUserObjectId);
            database.AddCommandParam("pBillingID", IfxType.VarChar, userRow["BillingID"].ToString());
            // The same 8.5 version gate as for subscribers controls whether
            // CreateSMTPProxyFromCorp is read.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(8, 5, 0, 0, 0))
            {
                database.AddCommandParam("pCreateSMTPProxyFromCorp", IfxType.Boolean, userRow["CreateSMTPProxyFromCorp"].ToString());
            }
            // An uninstalled language is left out with a warning, as for subscribers.
            if (GlobalItems.DestinationConnectionServer.IsLanguageInstalled(userRow["Language"].ToString()))
            {
                database.AddCommandParam("pLanguage", IfxType.Integer, userRow["Language"].ToString());
            }
            else
            {
                Logger.Log(
                    "(warning) language for this user is not installed on the Connection server.  Language=" + userRow["Language"],
                    true, true);
            }
            // Directory fields are copied as strings, so an empty or DBNull cell is sent as an
            // empty string.
            database.AddCommandParam("pAddress", IfxType.LVarChar, userRow["Address"].ToString());
            database.AddCommandParam("pBuilding", IfxType.VarChar, userRow["Building"].ToString());
            database.AddCommandParam("pCity", IfxType.VarChar, userRow["City"].ToString());
            database.AddCommandParam("pCountry", IfxType.VarChar, userRow["Country"].ToString());
            database.AddCommandParam("pDepartment", IfxType.VarChar, userRow["Department"].ToString());
            database.AddCommandParam("pEmployeeID", IfxType.VarChar, userRow["EmployeeID"].ToString());
            database.AddCommandParam("pInitials", IfxType.VarChar, userRow["Initials"].ToString());
            database.AddCommandParam("pManager", IfxType.VarChar, userRow["Manager"].ToString());
            database.AddCommandParam("pPostalCode", IfxType.VarChar, userRow["PostalCode"].ToString());
            database.AddCommandParam("pState", IfxType.VarChar, userRow["State"].ToString());
            database.AddCommandParam("pTitle", IfxType.VarChar, userRow["Title"].ToString());
            // time zone settings
            if (string.IsNullOrEmpty(userRow["TimeZoneId"].ToString())==true ||(userRow["TimeZoneId"].ToString().ToInt()==0))
            {
                database.AddCommandParam("pUseDefaultTimeZone", IfxType.SmallInt, 1);
            }
            else
            {
                // A non-zero id turns the default off and sends the zone translated by
                // GetCucTimezone. The backup id itself is never sent.
                database.AddCommandParam("pUseDefaultTimeZone", IfxType.SmallInt, 0);
                int timezoneValue = DirectoryBackupDatabaseFunctions.GetCucTimezone(userRow["TimeZoneId"].ToString().ToInt());
                database.AddCommandParam("pTimeZone", IfxType.Integer, timezoneValue.ToString());
            }
            // The command is sent once after all parameters are added.
            result = database.ExecuteProc();
            if (result.Successful == false)
            {
                // On failure the method pauses only if a debugger is attached, then logs. Either
                // way it returns without retrying.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Log("(error) csp_SubscriberModify failed to execute on UpdateSubscriberTopLevel in Users.cs:" + result.ToString(), true, true);
            }
        }
    }
}
