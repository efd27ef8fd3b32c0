/*
 * Copies one user's settings from a backup database into a Connection server: the web password,
 * phone-password overrides, the primary call handler, private lists with their members and voice
 * names, MWI devices and notification devices. Rows are read through
 * DirectoryBackupDatabaseFunctions. Backup object ids are mapped to target ids either by
 * GetNewObjectId or by looking objects up by id or alias. Changes are written by stored procedures
 * on the one DatabaseFunctions object held by GlobalItems.DestinationConnectionServer. Private
 * lists pass from RestoreUsersPrivateLists to AddOrModifyPrivateList and then to the member adds,
 * and MWI rows pass from RestoreUsersMwis to an alias check that picks update or create.
 */
using System;
using System.Linq;
using System.Data;

using IBM.Data.Informix;

using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    public partial class Users
    {
    #region private methods

        /// <summary>
        /// Writes the web credential of the target user from one backup row. The stored WebPW value
        /// is sent as the encrypted credential, marked with the one-way-hash detail, together with
        /// a salt. The row must hold WebPW, PWHashSeed, ObjectId, WebPWCantChange, WebPWMustChange
        /// and WebPWDoesntExpire. For revision 43 or later it must also hold WebCredentialPolicyId.
        /// </summary>
        private void UpdateGuiPw_Cxn(DataRow pRow, string pCxnUserObjectId)
        {
            Logger.LogMethodEntry("UpdateGuiPw", this);

            // The command line option turns the whole step off before any version check or
            // database work.
            if (GlobalItems.SkipGuiPasswordRestore)
            {
                Console.WriteLine("(information) skipping GUI password restor for user based on command line option applied by user");
                return;
            }
            // Both ends are checked: the backup must be from 7.0 or later and the target must be
            // 7.1(3) or later. Otherwise this method writes nothing, and the target keeps whatever
            // web credential it already had.
            if (!DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, true) ||
                !GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(7, 1, 3, 0, 0))
            {
                Logger.Log("[debug] skipping GUI PW restore - target is less than 7.1(3) or source is not Cxn 7.0 or later.", true, true, false, true);
                return;
            }

            ConnectionAdoNetDatabaseFunctions cxn = null;

            cxn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            Logger.Log("        Updating subscriber web password", true, true);
            // Each write in this file uses the shared cxn the same way: StartNewCommand names the
            // procedure, AddCommandParam calls add its arguments, and ExecuteProc runs it.
            // Parameters are only added between those two calls.
            cxn.StartNewCommand("csp_credentialmodify");

            cxn.AddCommandParam("pUserObjectId", IfxType.Char, pCxnUserObjectId, false, true);
            cxn.AddCommandParam("pCredentialType", IfxType.Integer, (int)CredentialType.Web);
            cxn.AddCommandParam("pEncryptionType", IfxType.Integer, (int)EncryptionType.Encryption);
            cxn.AddCommandParam("pEncryptionDetail", IfxType.Integer, (int)SecurityCredentialEncryptionDetailsEnumValues.csec_algorithm_1_way_hash);
            cxn.AddCommandParam("pEncryptedCredentials", IfxType.VarChar, pRow["WebPW"].ToString(), false, true);

            // A seed longer than 10 characters is used as the salt. Anything shorter, including an
            // empty column, falls back to the backed up user's ObjectId. Either value goes through
            // RemoveBraces first; for example, an empty PWHashSeed sends the salt built from
            // ObjectId.
            if (pRow["PWHashSeed"].ToString().Length > 10)
            {
                cxn.AddCommandParam("pAltSalt", IfxType.Char, pRow["PWHashSeed"].ToString().RemoveBraces(), false, true);
            }
            else
            {
                cxn.AddCommandParam("pAltSalt", IfxType.Char, pRow["ObjectId"].ToString().RemoveBraces(), false, true);
            }

            // When the user can't change the password, pCredMustChange is forced to false whatever
            // WebPWMustChange holds. For example, WebPWCantChange true with WebPWMustChange true
            // sends pCantChange true and pCredMustChange false.
            bool cantChange = pRow["WebPWCantChange"].ToString().ToBool();
            cxn.AddCommandParam("pCantChange", IfxType.Boolean, cantChange);
            if (cantChange)
            {
                cxn.AddCommandParam("pCredMustChange", IfxType.Boolean, false);
            }
            else
            {
                cxn.AddCommandParam("pCredMustChange", IfxType.Boolean, pRow["WebPWMustChange"].ToString(), false, true);
            }
            cxn.AddCommandParam("pDoesntExpire", IfxType.Boolean, pRow["WebPWDoesntExpire"].ToString(), false, true);

            // Only backups at database revision 43 or later are asked for a credential policy. If
            // GetNewObjectId finds no target policy for WebCredentialPolicyId,
            // pCredentialPolicyObjectId is left out of the call.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 43)
            {
                string cxnId;
                if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["WebCredentialPolicyId"].ToString(), UnityObjectType.CredentialPolicy, out cxnId, true))
                {
                    cxn.AddCommandParam("pCredentialPolicyObjectId", IfxType.VarChar, cxnId, false, true);
                }
            }


            DbFetchResult ret = cxn.ExecuteProc();
            // On failure the method logs and returns before the override call below.
            if (!ret.Successful)
            {
                Logger.Log("(error) failed updating user's web credentials in UpdateGuiPw on Users.cs:" + ret.ToString(), true, true);
                return;
            }

            // The overrides are the phone password's: ApplyUserPwOverrideSettings changes the TUI
            // credential only, so the web credential keeps what came from the backup.
            ApplyUserPwOverrideSettings(pCxnUserObjectId, (int)CredentialType.Web);
        }

        /// <summary>
        /// allow override of the phone password policy based on the options chosen on the user overrides page
        /// </summary>
        private void ApplyUserPwOverrideSettings(string pCxnUserObjectId, int pCredentialType)
        {
            Logger.LogMethodEntry("ApplyUserPwOverrideSettings", this);

            // The page's options name the phone password, so no other credential takes them.
            if (pCredentialType != (int)CredentialType.TUI) return;

            // Each override is a nullable flag on FormUserOverrides.Default, and no value means
            // the restored setting is kept. With all three unset, no procedure call is made. Only
            // flags that hold a value become parameters below.
            if (!FormUserOverrides.Default.UserCannotChangePhonePassword.HasValue &&
                !FormUserOverrides.Default.PhonePasswordDoesNotExpire.HasValue &&
                !FormUserOverrides.Default.UserMustChangePhonePasswordAtNextLogin.HasValue)
            {
                return; // nothing to do here
            }
            ConnectionAdoNetDatabaseFunctions cxn = null;

            cxn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            cxn.StartNewCommand("csp_credentialmodify");
            cxn.AddCommandParam("pUserObjectId", IfxType.VarChar, pCxnUserObjectId, false, true);
            cxn.AddCommandParam("pCredentialType", IfxType.Integer, pCredentialType);

            // cantChange stays false when UserCannotChangePhonePassword has no value, so a
            // must-change override can still apply. When it is true, pCredMustChange is sent as
            // false even if UserMustChangePhonePasswordAtNextLogin is true. For example,
            // cannot-change true with must-change true sends pCantChange true and pCredMustChange
            // false.
            bool cantChange = false;
            if (FormUserOverrides.Default.UserCannotChangePhonePassword.HasValue)
            {
                cantChange = FormUserOverrides.Default.UserCannotChangePhonePassword.Value;
                cxn.AddCommandParam("pCantChange", IfxType.Boolean, cantChange);
            }

            if (cantChange)
            {
                cxn.AddCommandParam("pCredMustChange", IfxType.Boolean, false);
            }
            else if (FormUserOverrides.Default.UserMustChangePhonePasswordAtNextLogin.HasValue)
            {
                cxn.AddCommandParam("pCredMustChange", IfxType.Boolean, FormUserOverrides.Default.UserMustChangePhonePasswordAtNextLogin.Value);
            }
            // The expiry override is applied on its own, apart from the other two flags.
            if (FormUserOverrides.Default.PhonePasswordDoesNotExpire.HasValue)
            {
                cxn.AddCommandParam("pDoesntExpire", IfxType.Boolean, FormUserOverrides.Default.PhonePasswordDoesNotExpire.Value);
            }

            DbFetchResult ret = cxn.ExecuteProc();
            // A failure is only logged, and the caller gets no result back.
            if (!ret.Successful)
            {
                Logger.Log("(error) failed applying credentials override in ApplyUserPwOverrideSettings on Users.cs:" + ret.ToString(), true, true);
            }
        }

        /// <summary>
        /// restores call handlers for users primary call handler
        /// </summary>
        /// <param name="pMdbUserObjectId"></param>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pAlias"></param>
        /// <param name="pExtension"></param>
        /// <param name="pIsUserTemplate"></param>
        private void RestoreUsersPrimaryHandler(string pMdbUserObjectId, string pCxnUserObjectId, string pAlias, string pExtension, bool pIsUserTemplate)
        {
            Logger.LogMethodEntry("RestoreUsersPrimaryHandler", this);

            ConnectionAdoNetDatabaseFunctions cxn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            // The backup's handler id comes from the Subscribers table, keyed by the backup user
            // id. The target's id comes from vw_SubscriberTemplate or vw_Subscriber, chosen by
            // pIsUserTemplate and keyed by the target user id. If either lookup is empty, the
            // method logs and returns before any handler is touched.
            string query = "SELECT CallHandlerObjectId FROM Subscribers WHERE ObjectId=?";
            string mdbCallHandlerObjectId = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(query, false, "", pMdbUserObjectId);
            if (String.IsNullOrEmpty(mdbCallHandlerObjectId))
            {
                Logger.Log("(error) fetching primary call handler for user from backup in RestoreUsersPrimaryHandler on Users.cs:" + pMdbUserObjectId, true, true);
                return;
            }

            if (pIsUserTemplate)
            {
                query = "SELECT CallHandlerObjectId FROM vw_SubscriberTemplate WHERE ObjectId=?";
            }
            else
            {
                query = "SELECT CallHandlerObjectId FROM vw_Subscriber WHERE ObjectId=?";
            }
            string cxnCallHandlerObjectId = cxn.GetSingleValueFromQuery(query, false, "", pCxnUserObjectId);
            if (string.IsNullOrEmpty(cxnCallHandlerObjectId))
            {
                Logger.Log("(error) fetching primary call handler for user from Connection in RestoreUsersPrimaryHandler on Users.cs:" + pCxnUserObjectId, true, true);
                return;
            }

            // Both handler ids go to the four _callHandlers steps in this order: top-level
            // settings, contact rules with the user's extension, menu entries, then messaging
            // rules. None of their results are checked here.
            _callHandlers.RestoreCallHandlerTopLevel(mdbCallHandlerObjectId, cxnCallHandlerObjectId, pAlias, false, pIsUserTemplate, pCxnUserObjectId);
            _callHandlers.RestoreCallHandlerContactRules(mdbCallHandlerObjectId, cxnCallHandlerObjectId, pExtension);
            _callHandlers.RestoreCallHandlerMenuEntries(mdbCallHandlerObjectId, cxnCallHandlerObjectId);
            _callHandlers.RestoreCallHandlerMessagingRules(mdbCallHandlerObjectId, cxnCallHandlerObjectId, pAlias);
        }

        /// <summary>
        /// restores user's private lists
        /// </summary>
        /// can't guarantee cmids will be the same due to private list IDs being predefined in Unity.  Secondary key of vlist id and user object id will be unique.
        private void RestoreUsersPrivateLists(string pMdbUserObjectId, string pCxnUserObjectId, string pAlias)
        {
            Logger.LogMethodEntry("RestoreUsersPrivateLists", this);

            DataTable privateLists;
            // Lists are read in DTMFAccessID order, so they are restored in list-number order.
            DbFetchResult ret = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM PrivateLists WHERE ParentObjectID= ? ORDER BY DTMFAccessID", out privateLists, false, pMdbUserObjectId);
            if (!ret.Successful)
            {
                Logger.Log("(error) fetching backed up user data in RestoreUsersPrivateLists on Users.cs:" + ret.ToString(), true, true);
                return;
            }
            if (privateLists.Rows.Count == 0)
            {
                Logger.Log("    No private lists for this user found in the backup.", true, false);
                return;
            }
            Logger.Log(string.Format("    Restoring {0} private lists for user {1}", privateLists.Rows.Count, pAlias), true, false);
            // These properties on DirectoryBackupDatabaseFunctions are shared state: they are set
            // once for the user here and again for each list below. Each list overwrites
            // CurrentSubObjectName, and an empty DisplayName gives the fixed "{empty name}" text.
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.Subscriber;
            DirectoryBackupDatabaseFunctions.CurrentObjectId = pMdbUserObjectId;

            foreach (DataRow privateList in privateLists.Rows)
            {
                Logger.Log(string.Format("    Restoring list #{0}:{1}", privateList["DTMFAccessId"], privateList["DisplayName"]), true, false);
                if (privateList["DisplayName"].ToString().Length > 0)
                {
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Private list=" + privateList["DisplayName"];
                }
                else
                {
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Private list= {empty name}";
                }
                // The target list is found or created by owner and list number. The id it returns
                // becomes the parent for the members, which are read under the backup list's own
                // ObjectId.
                string newObjectId = AddOrModifyPrivateList(pMdbUserObjectId, pCxnUserObjectId, privateList, pAlias, privateList["DTMFAccessID"].ToString());

                AddMembersToPrivateList(privateList["ObjectId"].ToString(), newObjectId);
            }
        }

        /// <summary>
        /// adds a backed up list member to a backed up private list
        /// </summary>
        /// <param name="pMdbPrivatListObjectId"></param>
        /// <param name="pCxnPrivateListObjectId"></param>
        private void AddMembersToPrivateList(string pMdbPrivatListObjectId, string pCxnPrivateListObjectId)
        {
            Logger.LogMethodEntry("AddMembersToPrivateList", this);

            DataTable members;
            // Members are read by the backup list id. An empty result is logged and ends the
            // method without any change on the target.
            DbFetchResult ret = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM PrivateListMembers WHERE ParentObjectID=?", out members, false, pMdbPrivatListObjectId);
            if (!ret.Successful)
            {
                Logger.Log("(error) fetching backed list membership data in AddMembersToPrivateList on Users.cs:" + ret.ToString(), true, true);
                return;
            }
            if (members.Rows.Count == 0)
            {
                Logger.Log("        No private list members found in the backup for this list", true, false);
                return;
            }
            foreach (DataRow member in members.Rows)
            {
                string memberObjectId = "";
                UnityObjectType memberType = DirectoryBackupDatabaseFunctions.GetTargetObjectType(member["ObjectIdType"].ToString(), false);
                // The backup member id is carried over only in hot Connection-to-Connection mode.
                // In other modes memberObjectId stays "", and the add methods find the member by
                // alias alone.
                if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                {
                    memberObjectId = member["ObjectID"].ToString();
                }

                switch (memberType)
                {
                    // Subscribers and global users both go to AddUserToPrivateList, which looks
                    // them up in vw_globaluser, and public lists go to AddPublicListToPrivateList.
                    // A private list as a member is passed over with no log entry.
                    case UnityObjectType.Subscriber:
                    case UnityObjectType.GlobalUser:
                        AddUserToPrivateList(pCxnPrivateListObjectId, member["Alias"].ToString(), memberObjectId);
                        break;
                    case UnityObjectType.DistributionList:
                        AddPublicListToPrivateList(pCxnPrivateListObjectId, member["Alias"].ToString(), memberObjectId);
                        break;
                    case UnityObjectType.PrivateDistributionList:
                        break;
                    default:
                        // Any other type stops in the debugger when one is attached. It is then
                        // logged, and the loop goes on with the next member.
                        if (System.Diagnostics.Debugger.IsAttached)
                            System.Diagnostics.Debugger.Break();
                        Logger.Log("(error) invalid member type encountered in AddMemberToPrivateList on Users.cs:" + member["ObjectIdType"], true, true);
                        break;
                }
            }
        }

        /// <summary>
        /// add a GlobalUser to a given private list
        /// </summary>
        /// finds the target user object id by alias.  private lists are limited to 1000 users.
        /// <param name="pCxnPrivateListObjectId">the target private list object id</param>
        /// <param name="pUserAlias"></param>
        private void AddUserToPrivateList(string pCxnPrivateListObjectId, string pUserAlias, string pUserObjectId)
        {
            Logger.LogMethodEntry("AddUserToPrivateList", this);

            ConnectionAdoNetDatabaseFunctions cxn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            string newObjectId;
            string query = "SELECT COUNT(*) FROM vw_globaluser WHERE ObjectId = ?";
            // The passed id is used only when it is non-empty and exactly one vw_globaluser row
            // has it. Otherwise the alias is lowered and compared with fn_tolower(Alias), so case
            // is ignored. For example, id "" with alias "Ab" runs the alias query with "ab".
            if (!String.IsNullOrEmpty(pUserObjectId) && cxn.GetCount(query, pUserObjectId) == 1)
            {
                newObjectId = pUserObjectId;
            }
            else
            {
                query = "SELECT ObjectId FROM vw_globaluser WHERE fn_tolower(Alias) = ?";
                newObjectId = cxn.GetSingleValueFromQuery(query, true, "", pUserAlias.ToLower());
            }

            // No match by id or by alias skips the member with a warning, and the rest of the list
            // carries on.
            if (String.IsNullOrEmpty(newObjectId))
            {
                Logger.Log(String.Format("(warning) unable to find user by alias {0} as a member of a private list - skipping member.", pUserAlias), true, true);
                return;
            }

            // The procedure takes the private list id and the member user id. A failure is logged
            // by this method itself with the procedure's result text.
            cxn.StartNewCommand("csp_personalgroupmembercreate");
            cxn.AddCommandParam("pPersonalGroupObjectID", IfxType.Char, pCxnPrivateListObjectId, false, true);
            cxn.AddCommandParam("pMemberUserObjectID", IfxType.Char, newObjectId, false, true);
            string newId;
            DbFetchResult ret = cxn.ExecuteProc(out newId, "", true); // don't log errors
            if (!ret.Successful)
            {
                Logger.Log("(error) in AddUserToPrivateList on Users.cs:" + ret.ToString(), true, true);
                return;
            }
            //  expect newId to be empty
            Logger.Log("        User added to private list:" + pUserAlias, true, false);
        }

        /// <summary>
        /// add a public list to a given private list
        /// </summary>
        /// finds the target list object id by alias.  private lists are limited to 1000 members.
        /// <param name="pCxnPrivateListObjectId">the target private list object id</param>
        /// <param name="pPublicListAlias"></param>
        private void AddPublicListToPrivateList(string pCxnPrivateListObjectId, string pPublicListAlias, string pObjectId)
        {
            Logger.LogMethodEntry("AddPublicListToPrivateList", this);

            ConnectionAdoNetDatabaseFunctions cxn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            string newObjectId;

            string query = "SELECT COUNT(*) FROM vw_DistributionList WHERE ObjectId = ?";
            // The lookup works as in AddUserToPrivateList but against vw_DistributionList. For
            // example, outside hot mode pObjectId is "", so only the lowercased alias is matched.
            if (!String.IsNullOrEmpty(pObjectId) && cxn.GetCount(query, pObjectId) == 1)
            {
                newObjectId = pObjectId;
            }
            else
            {
                query = "SELECT ObjectId FROM vw_DistributionList WHERE fn_tolower(Alias) = ?";
                newObjectId = cxn.GetSingleValueFromQuery(query, true, "", pPublicListAlias.ToLower());
            }

            if (String.IsNullOrEmpty(newObjectId))
            {
                Logger.Log(String.Format("(warning) unable to find public list by alias {0} as a member of a private list - skipping member.", pPublicListAlias), true, true);
                return;
            }

            // The same procedure as for users is called, with the list id passed in
            // pMemberDistributionListObjectID instead of pMemberUserObjectID.
            cxn.StartNewCommand("csp_personalgroupmembercreate");
            cxn.AddCommandParam("pPersonalGroupObjectID", IfxType.Char, pCxnPrivateListObjectId, false, true);
            cxn.AddCommandParam("pMemberDistributionListObjectID", IfxType.Char, newObjectId, false, true);
            string newId;
            DbFetchResult ret = cxn.ExecuteProc(out newId, "", true); // see comment for exeProc used for AddUser

            if (!ret.Successful)
            {
                Logger.Log("(error) in AddUserToPrivateList on Users.cs:" + ret.ToString(), true, true);
                return;
            }
            //  expect newId to be empty
            Logger.Log("        Public list added to private list:" + pPublicListAlias, true, false);
        }

        /// <summary>
        /// creates a new private list if it doesn't exist for the user and returns the object id
        /// </summary>
        /// <param name="pMdbUserObjectId"></param>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pRow"></param>
        /// <param name="pUserAlias"></param>
        /// <param name="pListId"></param>
        /// <returns>NEW OBJECT ID of new or updated private list</returns>
        private string AddOrModifyPrivateList(string pMdbUserObjectId, string pCxnUserObjectId, DataRow pRow, string pUserAlias, string pListId)
        {
            Logger.LogMethodEntry("AddOrModifyPrivateList", this);

            // A target list is matched by owner and NumericId, which is the backup's DTMFAccessId,
            // not by object id. So restoring list 3 of a user again finds the same row and takes
            // the modify branch instead of creating a second list.
            string query = "SELECT ObjectId FROM vw_PersonalGroup WHERE UserObjectID=? AND NumericId=?";

            ConnectionAdoNetDatabaseFunctions cxn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            string newObjectId = cxn.GetSingleValueFromQuery(query, true, "", pCxnUserObjectId, pRow["DTMFAccessId"].ToString());
            if (String.IsNullOrEmpty(newObjectId))
            {
                Logger.Log("    Creating new private list", true, false);
                cxn.StartNewCommand("csp_personalgroupcreate");
                // A nameless list is created with its list number as the display name; for
                // example, DTMFAccessID "3" gives "3".
                if (string.IsNullOrEmpty(pRow["DisplayName"].ToString()))
                {
                    cxn.AddCommandParam("pDisplayName", IfxType.VarChar, pRow["DTMFAccessID"].ToString(), false, true);
                }
                else
                {
                    cxn.AddCommandParam("pDisplayName", IfxType.VarChar, pRow["DisplayName"].ToString(), false, true);
                }
                // pNumericID is sent from pListId, which the caller fills from the same
                // DTMFAccessID column used in the lookup above.
                cxn.AddCommandParam("pIsVoiceMailList", IfxType.SmallInt, 1);
                cxn.AddCommandParam("pNumericID", IfxType.VarChar, pListId, false, true);
                cxn.AddCommandParam("pUserObjectID", IfxType.Char, pCxnUserObjectId, false, true);
                // ExecuteProc fills newObjectId from the pObjectId output, and that becomes the
                // return value. On failure "" is returned and no voice name is queued.
                DbFetchResult ret = cxn.ExecuteProc(out newObjectId, "pObjectId");
                if (!ret.Successful)
                {
                    Logger.Log("(error) creating private list in AddOrModifyPrivateList on Users.cs:" + ret.ToString(), true, true);
                    return "";
                }
            }
            else
            {
                Logger.Log("    Updating existing private list", true, false);
                cxn.StartNewCommand("csp_personalgroupmodify");
                cxn.AddCommandParam("pObjectId", IfxType.Char, newObjectId, false, true);
                // The modify branch sends DisplayName as it stands, without the list-number
                // fallback that the create branch uses.
                cxn.AddCommandParam("pDisplayName", IfxType.VarChar, pRow["DisplayName"].ToString(), false, true);
                
                DbFetchResult ret = cxn.ExecuteProc();
                if (!ret.Successful)
                {
                    Logger.Log("(error) updating private list in AddOrModifyPrivateList on Users.cs:" + ret.ToString(), true, true);
                    return "";
                }
            }
            // handle voice name
            if (pRow["VoiceName"].ToString().Length > 0)
            {
                query = string.Format("SELECT VoiceName as StreamFile FROM PrivateLists WHERE ParentObjectID='{0}' AND DTMFAccessId='{1}'",
                                            (pMdbUserObjectId ?? "").Replace("'", "''"), (pListId ?? "").Replace("'", "''"));
                string friendlyName = String.Format("Personal group #{0} for user:{1}", pListId, pUserAlias);
                if (!_recordedStreams.AddStreamToProcessingQueue(StreamObjectType.VoiceName,
                                                                    query, "", friendlyName, newObjectId, UnityObjectType.PrivateDistributionList, 0, ""))
                {
                    // A queueing failure is logged, but the list id is still returned so the
                    // members are still added.
                    Logger.Log(String.Format("(error) adding voice name for private list #{0} for user:{1} in AddOrModifyPrivateList on Users.cs", pListId, pUserAlias), true, true);
                }
            }
            return newObjectId;
        }

        /// <summary>
        /// restores the user's message waiting indicator device records
        /// </summary>
        /// <param name="pMdbUserObjectId"></param>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pExtension"></param>
        private void RestoreUsersMwis(string pMdbUserObjectId, string pCxnUserObjectId, string pExtension)
        {
            Logger.LogMethodEntry("RestoreUsersMwis", this);

            DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "MWI Devices";

            DataTable mwiDevices;
            // MWI rows are read by the backup user id. A failed fetch or an empty result is logged
            // and ends the method.
            DbFetchResult ret = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM MWIDevices WHERE ParentObjectID=?", out mwiDevices, false, pMdbUserObjectId);
            if (!ret.Successful)
            {
                Logger.Log("(error) fetching MWI data in RestoreUsersMwis on Users.cs:" + ret.ToString(), true, true);
                return;
            }
            if (mwiDevices.Rows.Count < 1)
            {
                Logger.Log("    No MWI data for this user to restore", true, true);
                return;
            }
            Logger.Log(String.Format("    Restoring MWI data for {0} devices", mwiDevices.Rows.Count), true, false);

            foreach (DataRow mwiDevice in mwiDevices.Rows)
            {
                // usePrimary starts false and is set true only for an extension that is exactly
                // "X", in either case.
                bool usePrimary = false;
                string extension = mwiDevice["Extension"].ToString();
                string alias = mwiDevice["Alias"].ToString();
                // A row with an empty extension is skipped before any lookup on the target.
                if (string.IsNullOrEmpty(extension))
                {
                    Logger.Log("        Skipping MWI device with empty extension:" + alias, true, false); 
                    continue;
                }
                if (extension.Equals("X", StringComparison.InvariantCultureIgnoreCase))
                {   // to defend against no data migration rules scenario where just an X comes through
                    usePrimary = true;
                }
                // The extension is upper-cased, and every X in it is replaced with the user's
                // primary extension pExtension. For example, "x" with pExtension "2001" gives
                // "2001" with usePrimary true, while "9X" gives "92001" with usePrimary false.
                extension = extension.ToUpper().Replace("X", pExtension);

                // with all new objects in Connection these fields are just hanging around - they are no longer utilized at all in BE.  Stop honoring them in the import as well
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, true))
                {
                    // For backups from 7.0 or later, the UsePrimaryExtension column replaces that
                    // choice. So an "X" row whose column is false ends with usePrimary false and
                    // the substituted extension.
                    usePrimary = mwiDevice["UsePrimaryExtension"].ToString().ToBool();
                }

                string cxnMwiDeviceObjectId;
                // A device is matched by a display name equal to the backup alias, ignoring case.
                // A match is updated in place; otherwise a new device is created with that alias
                // as its display name, so a later run will find and update it.
                if (DoesMwiAliasExistForUser(pCxnUserObjectId, alias, out cxnMwiDeviceObjectId))
                {
                    UpdateExistingMwiDevice(extension, usePrimary, alias, cxnMwiDeviceObjectId, mwiDevice["SwitchId"].ToString(), mwiDevice["MediaSwitchObjectId"].ToString());
                }
                else
                {
                    AddNewMwiDevice(pCxnUserObjectId, extension, usePrimary, alias, mwiDevice["SwitchId"].ToString(), mwiDevice["MediaSwitchObjectId"].ToString());
                }
            }
        }

        /// <summary>
        /// update MWI device properties
        /// </summary>
        /// <param name="pExtension"></param>
        /// <param name="pUsePrimary"></param>
        /// <param name="pAlias"></param>
        /// <param name="pCxnMwiDeviceObjectId"></param>
        private void UpdateExistingMwiDevice(string pExtension, bool pUsePrimary, string pAlias, string pCxnMwiDeviceObjectId, string pSwitchId, string pMediaSwitchObjectId)
        {
            Logger.Log(string.Format("        Updating MWIAlias={0}, extension={1}", pAlias, pExtension), true, false);

            ConnectionAdoNetDatabaseFunctions cxn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            cxn.StartNewCommand("csp_notificationmwimodify");
            // The primary-extension flag and an explicit extension are exclusive: when pUsePrimary
            // is set, no extension is sent.
            if (pUsePrimary)
            {
                cxn.AddCommandParam("pUsePrimaryExtension", IfxType.Boolean, 1);
            }
            else
            {
                cxn.AddCommandParam("pMwiExtension", IfxType.VarChar, pExtension, false, true);
            }
            // pNoRestrictionTableCheck is sent as 1 on both update and create.
            cxn.AddCommandParam("pNoRestrictionTableCheck", IfxType.SmallInt, 1);
            cxn.AddCommandParam("pObjectID", IfxType.Char, pCxnMwiDeviceObjectId, false, true);

            // COBRAS.  301124  Switch references not translating properly from MDB to Cxn
            string newObjectId;
            // Connection backups refer to the switch by MediaSwitchObjectId, and other backups by
            // SwitchId. Whichever applies is mapped to a target switch id by GetNewObjectId. When
            // no mapping is found, pMediaSwitchObjectID is not sent.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                DirectoryBackupDatabaseFunctions.GetNewObjectId(pMediaSwitchObjectId, UnityObjectType.Switch, out newObjectId, true);
            }
            else
            {
                DirectoryBackupDatabaseFunctions.GetNewObjectId(pSwitchId, UnityObjectType.Switch, out newObjectId, true);
            }
            if (string.IsNullOrEmpty(newObjectId))
            {
                Logger.Log("(warning) could not resolve switch reference for this MWI notification device - leaving at default", true, true);
            }
            else
            {
                cxn.AddCommandParam("pMediaSwitchObjectID", IfxType.Char, newObjectId, false, true);
            }

            DbFetchResult ret = cxn.ExecuteProc();
            if (!ret.Successful)
            {
                Logger.Log("(error) updating MWI device in UpdateExistingMwiDevice on Users.cs:" + ret.ToString(), true, true);
            }
        }

        /// <summary>
        /// add a new MWI device
        /// </summary>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pExtension"></param>
        /// <param name="pUsePrimary"></param>
        /// <param name="pAlias"></param>
        private void AddNewMwiDevice(string pCxnUserObjectId, string pExtension, bool pUsePrimary, string pAlias, string pSwitchId, string pMediaSwitchObjectId)
        {
            Logger.Log(string.Format("        Adding new MWIAlias={0}, extension={1}", pAlias, pExtension), true, true);
            // This method never adds a second primary-extension MWI for a user. If the target
            // already has a row with useprimaryextension=1 for this subscriber, the backup row is
            // skipped. For example, two backup rows that are both "X" with different aliases add
            // one device and skip the other.
            if (pUsePrimary && GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetCount("SELECT COUNT(*) FROM vw_notificationmwi WHERE useprimaryextension=1 AND subscriberobjectid=?", pCxnUserObjectId) > 0)
            {
                Logger.Log("            Mwi in backup is for primary extension use which is already present in DB - skipping", true, true);
                return;
            }

            ConnectionAdoNetDatabaseFunctions cxn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            cxn.StartNewCommand("csp_notificationmwicreate");
            if (pUsePrimary)
            {
                cxn.AddCommandParam("pUsePrimaryExtension", IfxType.Boolean, 1);
            }
            else
            {
                cxn.AddCommandParam("pMwiExtension", IfxType.VarChar, pExtension, false, true);
            }
            cxn.AddCommandParam("pNoRestrictionTableCheck", IfxType.SmallInt, 1);
            cxn.AddCommandParam("pSubscriberObjectID", IfxType.Char, pCxnUserObjectId, false, true);
            // New devices are created active, and pDisplayName carries the backup alias that
            // DoesMwiAliasExistForUser matches on later.
            cxn.AddCommandParam("pActive", IfxType.SmallInt, 1);
            cxn.AddCommandParam("pDisplayName", IfxType.VarChar, pAlias, false, true);

            // COBRAS.  301124  Switch references not translating properly from MDB to Cxn
            string newObjectId;
            // The switch is resolved as in UpdateExistingMwiDevice, and the device is created
            // without pMediaSwitchObjectID when no target switch is found.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                DirectoryBackupDatabaseFunctions.GetNewObjectId(pMediaSwitchObjectId, UnityObjectType.Switch, out newObjectId, true);
            }
            else
            {
                DirectoryBackupDatabaseFunctions.GetNewObjectId(pSwitchId, UnityObjectType.Switch, out newObjectId, true);
            }
            if (string.IsNullOrEmpty(newObjectId))
            {
                Logger.Log("(warning) could not resolve switch reference for this MWI notification device - leaving at default", true, true);
            }
            else
            {
                cxn.AddCommandParam("pMediaSwitchObjectID", IfxType.Char, newObjectId, false, true);
            }

            string objectId;
            DbFetchResult ret = cxn.ExecuteProc(out objectId);
            if (!ret.Successful)
            {
                Logger.Log("(error) adding MWI device in AddNewMwiDevice on Users.cs:" + ret.ToString(), true, true);
            }
        }

        /// <summary>
        /// does a given MWI alias exist for a user
        /// </summary>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pMwiAlias"></param>
        /// <returns></returns>
        private bool DoesMwiAliasExistForUser(string pCxnUserObjectId, string pMwiAlias, out string pMwiDeviceObjectId)
        {
            // Both the display name and the alias are lowered, so "Desk" matches "desk". The
            // result is true only when a non-empty ObjectId comes back, and the caller then
            // updates that device.
            pMwiDeviceObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery("SELECT ObjectId FROM vw_NotificationMWI WHERE SubscriberObjectId=? and fn_tolower(DisplayName)=?", true, "", pCxnUserObjectId, pMwiAlias.ToLower());
            return (!String.IsNullOrEmpty(pMwiDeviceObjectId));
        }

        /// <summary>
        /// restores notification devices for a user
        /// </summary>
        /// must be called after restoring the MWI device and MapMwiToNotification as notifications rules will reference MWI devices from the MDB
        /// which must already have existed in cxn.
        /// <param name="pMdbUserObjectId"></param>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pAlias"></param>
        private void RestoreUsersNotificationDevices(string pMdbUserObjectId, string pCxnUserObjectId, string pAlias)
        {
            Logger.LogMethodEntry("RestoreUsersNotificationDevices", this);
            Logger.Log("    Restoring notification devices for user:" + pAlias, true, false);

            // Connection backups restore conversation, pager, SMTP and SMS devices, plus HTML
            // devices from 9.0 onward, through RestoreNotificationObjects_Cxn. Other backups
            // restore only the first three through RestoreNotificationObjects_Unity.
            // CurrentSubObjectName is reset before each device type.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                // handle summaries for each device
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Conversation Notification Device";
                RestoreNotificationObjects_Cxn(pMdbUserObjectId, pCxnUserObjectId, NotificationDeviceTypes.Conversation);
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Pager Notification Device";
                RestoreNotificationObjects_Cxn(pMdbUserObjectId, pCxnUserObjectId, NotificationDeviceTypes.Pager);
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "SMTP Notification Device";
                RestoreNotificationObjects_Cxn(pMdbUserObjectId, pCxnUserObjectId, NotificationDeviceTypes.Smtp);
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "SMS Notification Device";
                RestoreNotificationObjects_Cxn(pMdbUserObjectId, pCxnUserObjectId, NotificationDeviceTypes.Sms);
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(9, 0, 0, 0, 0, true))
                {
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "HTML Notification Device";
                    RestoreNotificationObjects_Cxn(pMdbUserObjectId, pCxnUserObjectId, NotificationDeviceTypes.Html);
                }

                // Failure maps are updated once, after the last device type above has been
                // restored, and only for Connection backups.
                UpdateNotificaitonRuleFailureMaps_Cxn(pMdbUserObjectId);
            }
            else
            {
                // handle summaries for each device
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Conversation Notification Device";
                RestoreNotificationObjects_Unity(pMdbUserObjectId, pCxnUserObjectId, NotificationDeviceTypes.Conversation);
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Pager Notification Device";
                RestoreNotificationObjects_Unity(pMdbUserObjectId, pCxnUserObjectId, NotificationDeviceTypes.Pager);
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "SMTP Notification Device";
                RestoreNotificationObjects_Unity(pMdbUserObjectId, pCxnUserObjectId, NotificationDeviceTypes.Smtp);
            }
        }
    
    #endregion

    }
}
