/*
 * Restores a user's per-user settings from a backup database, read through
 * DirectoryBackupDatabaseFunctions, into the destination server's database, reached through
 * GlobalItems.DestinationConnectionServer.DatabaseFunctions. Each restore routine fetches rows
 * keyed by the user's backup ObjectID and translates backup object IDs into destination IDs. It
 * then checks the destination for an existing record and builds a stored-procedure call on the
 * shared db object, always in the order StartNewCommand, AddCommandParam calls, ExecuteProc. Fetch
 * and procedure failures are logged, and the item or the whole routine is skipped. Most routines
 * first set the static CurrentSubObjectName, so that value reflects whichever routine ran last.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using Calranex.Utility;
using IBM.Data.Informix;

using Calranex.Unity.Connection.COBRASImport.Properties;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    public partial class Users : IDisposable
    {
        #region alternate extensions

        /// <summary>
        /// Maps an alternate-extension alias to its index. Null or empty gives 1, and any integer
        /// string is returned as parsed, so "4" gives 4. Other text is matched case-insensitively
        /// through ToUpper. The nine system-defined aliases give 1 to 9 and the nine user-defined
        /// ones give 11 to 19, so "user_defined_alt_ext_3" gives 13 and no alias gives 10. Anything
        /// else is logged as an error and gives 0.
        /// </summary>
        private int GetAlternateExtensionIndexFromAlias(string pAlias)
        {
            Logger.LogMethodEntry("GetAlternateExtensionIndexFromAlias", this);

            if (string.IsNullOrEmpty(pAlias))
                return 1;

            int val;
            if (int.TryParse(pAlias, out val))
                return val;
            switch (pAlias.ToUpper())
            {
                case "SYSTEM_DEFINED_ALT_EXT_1": return 1;
                case "SYSTEM_DEFINED_ALT_EXT_2": return 2;
                case "SYSTEM_DEFINED_ALT_EXT_3": return 3;
                case "SYSTEM_DEFINED_ALT_EXT_4": return 4;
                case "SYSTEM_DEFINED_ALT_EXT_5": return 5;
                case "SYSTEM_DEFINED_ALT_EXT_6": return 6;
                case "SYSTEM_DEFINED_ALT_EXT_7": return 7;
                case "SYSTEM_DEFINED_ALT_EXT_8": return 8;
                case "SYSTEM_DEFINED_ALT_EXT_9": return 9;
                case "USER_DEFINED_ALT_EXT_1": return 11;
                case "USER_DEFINED_ALT_EXT_2": return 12;
                case "USER_DEFINED_ALT_EXT_3": return 13;
                case "USER_DEFINED_ALT_EXT_4": return 14;
                case "USER_DEFINED_ALT_EXT_5": return 15;
                case "USER_DEFINED_ALT_EXT_6": return 16;
                case "USER_DEFINED_ALT_EXT_7": return 17;
                case "USER_DEFINED_ALT_EXT_8": return 18;
                case "USER_DEFINED_ALT_EXT_9": return 19;
                default:
                    // Debugger.Break fires only when a debugger is attached, so in a normal run
                    // this branch just logs and returns 0.
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(error) invalid alias value passed into GetAlternateExtensionIndexFromAlias on User.cs:" + pAlias, true, true, false, false, false, false, false);
                    return 0;
            }
        }

        /// <summary>
        /// Looks up, on the destination server, the DTMF access ID row that matches the user, digit
        /// string and partition all at once. The out parameter receives that row's ObjectID, and
        /// the method returns true only when that ObjectID is non-empty, so a caller gets both the
        /// answer and the ID of the existing row.
        /// </summary>
        private bool IsAlternateExtensionPresentForUser(string pCxnUserObjectId, string pDtmfAccessId, string pPartitionObjectId, out string pExistingDtmfAccessIdObjectId)
        {
            Logger.LogMethodEntry("IsAlternateExtensionPresentForUser", this);

            pExistingDtmfAccessIdObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery("SELECT ObjectID FROM vw_DTMFAccessID WHERE Parent_GlobalUserObjectID=? AND DTMFAccessID=? AND PartitionObjectId=?", true, "", pCxnUserObjectId, pDtmfAccessId, pPartitionObjectId);

            return !string.IsNullOrEmpty(pExistingDtmfAccessIdObjectId);
        }

        /// <summary>
        /// Same pattern as the DTMF check but against vw_PhoneNumber, matching the owning user and
        /// the exact phone number string; no partition is involved. The out parameter holds the
        /// found ObjectID, and true is returned only when it is non-empty.
        /// </summary>
        private bool IsUserAddedAlternateExtensionPresentForUser(string pCxnUserObjectId, string pPhoneNumber, out string pExistingPhoneNumberObjectId)
        {
            Logger.LogMethodEntry("IsAlternateExtensionPresentForUser", this);

            pExistingPhoneNumberObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery("SELECT ObjectID FROM vw_PhoneNumber WHERE Owner_UserObjectId=? AND PhoneNumber=?", true, "", pCxnUserObjectId, pPhoneNumber);

            return !string.IsNullOrEmpty(pExistingPhoneNumberObjectId);
        }

        /// <summary>
        /// Finds the user's phone number row flagged IsPrimaryFax=1 on the destination. No number
        /// is compared, so any primary fax row counts. True is returned when an ObjectID comes
        /// back, and that ID is also placed in the out parameter.
        /// </summary>
        private bool IsFaxSendNumberPresentForUser(string pCxnUserObjectId, out string pExistingPhoneNumberObjectId)
        {
            Logger.LogMethodEntry("IsFaxSendNumberPresentForUser", this);

            pExistingPhoneNumberObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery("SELECT ObjectID FROM vw_PhoneNumber WHERE Owner_UserObjectId=? AND IsPrimaryFax=1", true, "", pCxnUserObjectId);

            return !string.IsNullOrEmpty(pExistingPhoneNumberObjectId);
        }

        /// <summary>
        /// Copies one alternate extension's custom conversation settings from the backup into the
        /// settings record that already exists on the destination for the new DTMF access ID. The
        /// first argument keys the backup row and the second keys the destination record; swapping
        /// them finds nothing. Nothing is created here: with no destination record the method logs
        /// a warning and returns.
        /// </summary>
        private void AddAlternateExtensionConversationOverrides(string pMdbDtmfAccessIdObjectId, string pCxnDTmfAccessIdObjectId)
        {
            Logger.LogMethodEntry("AddAlternateExtensionOverrides", this);

            string query = "SELECT * FROM CUC_DeviceCustomConvSettings WHERE DTMFAccessIDObjectID=?";
            DataTable dataTable;
            var r = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out dataTable, false, pMdbDtmfAccessIdObjectId);
            if (!r.Successful)
            {
                Logger.Log("(error) fetching data in AddAlternateExtensionConversationOverrides on Users.cs:" + r.ToString(), true, true, false, false, false, false, false);
                return;
            }

            // An empty backup result returns quietly, without the log line that the other early
            // exits write.
            if (dataTable.Rows.Count == 0)
            {
                return;
            }

            // Only the first row is used; any further rows for the same DTMF ID are ignored.
            var row = dataTable.Rows[0];

            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            query = "SELECT ObjectID from vw_devicecustomconvsetting_base WHERE device_DTMFAccessIDObjectID=?";
            // The destination record is matched on device_DTMFAccessIDObjectID, so a settings
            // record for the new DTMF access ID must already exist before this method can copy
            // anything.
            string globDeviceCustomConvSettingObjectId = db.GetSingleValueFromQuery(query, true, "", pCxnDTmfAccessIdObjectId);
            if (string.IsNullOrEmpty(globDeviceCustomConvSettingObjectId))
            {
                Logger.Log("(warning) empty set returned when fetching ObjectID in AddAlternateExtensionConversationOverrides WHERE device_DTMFAccessIDObjectID=" + pCxnDTmfAccessIdObjectId, true, true, false, false, false, false, false);
                return;
            }


            Logger.Log("            Restoring alternate extension conversation overrides for extension with backup DTMFObjectId=" + pMdbDtmfAccessIdObjectId, true, true, false, false, false, false, false);

            // StartNewCommand begins the call that the following AddCommandParam lines fill in and
            // that ExecuteProc runs. These three must stay in this order on the same db object.
            db.StartNewCommand("csp_devicecustomconvsettingmodify", true);

            db.AddCommandParam("pObjectId", IfxType.Char, globDeviceCustomConvSettingObjectId, false, true);
            // Each integer column is read as text and parsed with int.Parse, which throws on an
            // empty or non-numeric value. Nothing in this method catches that, so one such backup
            // column ends the method with an exception rather than a logged error.
            db.AddCommandParam("pAddressMode", IfxType.Integer, int.Parse(row["AddressMode"].ToString()));
            db.AddCommandParam("pCommandDigitTimeOut", IfxType.Integer, int.Parse(row["CommandDigitTimeOut"].ToString()));
            db.AddCommandParam("pconfirmationconfidencethreshold", IfxType.Integer, int.Parse(row["confirmationconfidencethreshold"].ToString()));
            db.AddCommandParam("pconfirmdeletemessage", IfxType.Integer, int.Parse(row["confirmdeletemessage"].ToString()));
            db.AddCommandParam("pcontinuousaddmode", IfxType.Integer, int.Parse(row["continuousaddmode"].ToString()));
            db.AddCommandParam("pfirstdigittimeout", IfxType.Integer, int.Parse(row["firstdigittimeout"].ToString()));
            db.AddCommandParam("pinterdigitdelay", IfxType.Integer, int.Parse(row["interdigitdelay"].ToString()));
            db.AddCommandParam("pjumptomessagesonlogin", IfxType.Integer, int.Parse(row["jumptomessagesonlogin"].ToString()));
            db.AddCommandParam("pmessagespeed", IfxType.Integer, int.Parse(row["messagespeed"].ToString()));
            db.AddCommandParam("pmessagevolume", IfxType.Integer, int.Parse(row["messagevolume"].ToString()));
            db.AddCommandParam("pnameconfirmation", IfxType.Integer, int.Parse(row["nameconfirmation"].ToString()));
            // Prompt speed and volume are the only two values not given to int.Parse directly;
            // they go through ForceSpeedToConnectionRange and ForceVolumeToConnectionRange
            // instead.
            db.AddCommandParam("ppromptspeed", IfxType.Integer, ForceSpeedToConnectionRange(row["promptspeed"].ToString()));
            db.AddCommandParam("ppromptvolume", IfxType.Integer, ForceVolumeToConnectionRange(row["promptvolume"].ToString()));
            db.AddCommandParam("prepeatmenu", IfxType.Integer, int.Parse(row["repeatmenu"].ToString()));
            db.AddCommandParam("psavemessageonhangup", IfxType.Integer, int.Parse(row["savemessageonhangup"].ToString()));
            db.AddCommandParam("psendmessageonhangup", IfxType.Integer, int.Parse(row["sendmessageonhangup"].ToString()));
            db.AddCommandParam("pskipforwardtime", IfxType.Integer, int.Parse(row["skipforwardtime"].ToString()));
            db.AddCommandParam("pskippasswordforknowndevice", IfxType.Integer, int.Parse(row["skippasswordforknowndevice"].ToString()));
            db.AddCommandParam("pskipreversetime", IfxType.Integer, int.Parse(row["skipreversetime"].ToString()));
            db.AddCommandParam("pspeechincompletetimeout", IfxType.Integer, int.Parse(row["speechincompletetimeout"].ToString()));
            db.AddCommandParam("pspeechsensitivity", IfxType.Integer, int.Parse(row["speechsensitivity"].ToString()));
            db.AddCommandParam("pUseVUI", IfxType.Integer, int.Parse(row["UseVUI"].ToString()));

            // A failed modify is only logged; the method returns nothing, so callers cannot tell
            // that it failed.
            r = db.ExecuteProc();
            if (!r.Successful)
            {
                Logger.Log("(error) executing proc in AddAlternateExtensionConversationOverrides on Users.cs:" + r.ToString(), true, true, false, false, false, false, false);
            }
        }

        #endregion

        #region MRU restore

        /// <summary>
        /// Restores the user's address history. Each backed-up MRU entry becomes a name search
        /// weight on the destination user that points at a user or a distribution list. The backup
        /// user ID selects the MRU rows, and the destination user ID owns the new weights.
        /// </summary>
        private void RestoreUsersMru(string pMdbUserObjectId, string pCxnUserObjectId)
        {
            Logger.LogMethodEntry("RestoreUsersMru", this);
            // Sets the shared static sub-object name; the external service and message action
            // routines below overwrite it with their own names.
            DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Address History";

            // Either version check passing is enough, since the two results are combined with a
            // non-short-circuit OR. When neither passes, the method logs that there is no MRU data
            // and returns before any query.
            if ((DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0) |
                DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, false)))
            {
                Logger.Log("    Restoring user MRU data");
            }
            else
            {
                Logger.Log("    No MRU data in the backed up version.");
                return;
            }

            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            DataTable dataTable;

            DbFetchResult r = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM MRU WHERE ParentObjectID=?", out dataTable, false, pMdbUserObjectId);
            if (!r.Successful)
            {
                Logger.Log("(error) fetching data in RestoreUSersMru on Users.cs:" + r.ToString(), true, true, false, false, false, false, false);
                return;
            }

            if (dataTable.Rows.Count == 0)
            {
                Logger.Log("    No addressing history entries to restore for this user");
                return;
            }

            Logger.Log(string.Format("    Restoring {0} address history entries for this user", dataTable.Rows.Count));

            // Each row is handled on its own. A bad type, an unmappable target or an existing
            // weight skips just that row, and a failed procedure call is logged before the loop
            // moves on.
            foreach (DataRow row in dataTable.Rows)
            {
                int objectType;
                // TargetObjectType must parse as an integer; non-numeric or empty text is logged
                // and the row is skipped.
                if (!int.TryParse(row["TargetObjectType"].ToString(), out objectType))
                {
                    Logger.Log("(error) invalid object type string encountered in RestoreUsersMru:" + row["TargetObjectType"], true, true, false, false, false, false, false);
                    continue;
                }

                Logger.Log(string.Format("        Adding address history for target objectid={0}, target type={1}", row["TargetObjectId"], objectType));

                string cxnObjectId;
                // The backup target ID is translated to a destination ID first. A target with
                // neither a NewObjectID nor an alias match on the destination is skipped.
                if (!GetCxnObjectIdForMruTarget(row["TargetObjectId"].ToString(), objectType, out cxnObjectId))
                {
                    Logger.Log("            No new ObjectId value found for target in backup database for that target");
                    continue;
                }

                // A target that already has a weight for this user is left alone, so no second
                // weight is created for it.
                if (AddressWeightExists(pCxnUserObjectId, cxnObjectId, objectType))
                {
                    Logger.Log("            Target address already in name weights list");
                    continue;
                }

                db.StartNewCommand("csp_namesearchweightcreate", true);

                db.AddCommandParam("pSubscriberObjectID", IfxType.Char, pCxnUserObjectId);

                //Added this to attempt fix this feature on Backups/Restores in 7.0
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                {
                    // When the backup came from a Connection system, the stored Weight text is
                    // passed through. Otherwise every restored entry gets weight 1, so all entries
                    // from such a backup end up equal.
                    db.AddCommandParam("pWeight", IfxType.Integer, row["Weight"].ToString());
                }
                else
                {
                    db.AddCommandParam("pWeight", IfxType.Integer, 1);
                }

                // Exactly one target parameter is set, chosen by type: users fill
                // pTarget_GlobalUserObjectId and distribution lists fill
                // pTarget_DistributionListObjectID.
                if (objectType == (int)UnityObjectType.User)
                {
                    db.AddCommandParam("pTarget_GlobalUserObjectId", IfxType.Char, cxnObjectId);
                }
                else if (objectType == (int)UnityObjectType.DistributionList)
                {
                    db.AddCommandParam("pTarget_DistributionListObjectID", IfxType.Char, cxnObjectId);
                }
                else
                {
                    // StartNewCommand and the subscriber and weight parameters have already been
                    // added for this row, so ClearProcMonitor is called before moving to the next
                    // row.
                    db.ClearProcMonitor();
                    Logger.Log("(error) invalid object type in RestoreUSersMru on Users.cs:" + objectType, true, true, false, false, false, false, false);
                    continue;
                }

                r = db.ExecuteProc();
                if (!r.Successful)
                {
                    Logger.Log("(error) executing proc in RestoreUsersMru on Users.cs:" + r.ToString(), true, true, false, false, false, false, false);
                }
            }
        }

        /// <summary>
        /// Translates the backup object ID of an MRU target into the matching destination ObjectID.
        /// Only users and distribution lists are handled; other types log an error and return
        /// false. The backup lookup must return exactly one row, and a non-blank NewObjectID from
        /// it is used as is. When it is blank, the object's alias is looked up on the destination
        /// instead. The out value is empty whenever false is returned.
        /// </summary>
        private bool GetCxnObjectIdForMruTarget(string pMdbObjectId, int pObjectType, out string pCxnObjectId)
        {
            Logger.LogMethodEntry("GetCxnObjectIdForMruTarget", this);

            // Set first so that every early return leaves the out parameter as an empty string.
            pCxnObjectId = "";

            string cxnQuery;
            string mdbQuery;
            // Each type pairs a backup query yielding NewObjectID and Alias with a destination
            // query that finds an ObjectID by alias. Both queries in a case must refer to the same
            // object type.
            switch (pObjectType)
            {
                case (int)UnityObjectType.User:
                    cxnQuery = "SELECT ObjectID from vw_subscriber_list WHERE Alias=?";
                    mdbQuery = "SELECT NewObjectID, Alias from Subscribers WHERE ObjectId=?";
                    break;
                case (int)UnityObjectType.DistributionList:
                    cxnQuery = "SELECT ObjectID from vw_DistributionList WHERE Alias=?";
                    mdbQuery = "SELECT NewObjectID, Alias from PublicDistributionLists WHERE ObjectId=?";
                    break;
                default:
                    Logger.Log("(error) invalid object type passed to GetCxnObjectIdForMruTarget:" + pObjectType, true, true, false, false, false, false, false);
                    return false;
            }

            DataTable dataTable;
            DbFetchResult r = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(mdbQuery, out dataTable, false, pMdbObjectId);
            if (!r.Successful)
            {
                Logger.Log("(error) fetching data in GetCxnObjectIdForMruTarget:" + r.ToString(), true, true, false, false, false, false, false);
                return false;
            }

            // Zero rows and more than one row both count as not found, so an ambiguous backup ID
            // is never resolved to one of several rows.
            if (dataTable == null || dataTable.Rows.Count != 1)
            {
                Logger.Log("(warning) MRU target not found in Access DB in GetCxnObjectIdForMruTarget:" + pMdbObjectId, true, true, false, false, false, false, false);
                return false;
            }

            //See if the target object already has a new Id (created for the restore)
            pCxnObjectId = dataTable.Rows[0]["NewObjectId"].ToString().Trim();
            if (!string.IsNullOrEmpty(pCxnObjectId))
            {
                return true;
            }

            // Alias fallback, for example: a distribution list with a blank NewObjectID and alias
            // "sales" is matched against vw_DistributionList WHERE Alias='sales'. Whatever
            // ObjectID comes back, trimmed, becomes the result, and only a non-empty one returns
            // true.
            pCxnObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(cxnQuery, true, "", dataTable.Rows[0]["Alias"].ToString()).Trim();
            return !string.IsNullOrEmpty(pCxnObjectId);
        }


        /// <summary>
        /// Tells whether the destination user already has a name search weight for the given
        /// target, with the target column chosen by object type. It returns true only when exactly
        /// one matching row is counted. Unsupported types log an error and return false.
        /// </summary>
        private bool AddressWeightExists(string pCxnUserObjectId, string pObjectId, int pObjectType)
        {
            string query;
            switch (pObjectType)
            {
                case (int)UnityObjectType.User:
                    query = "SELECT COUNT(*) FROM vw_NameSearchWeight WHERE SubscriberObjectId=? AND target_globalUserObjectid=?";
                    break;
                case (int)UnityObjectType.DistributionList:
                    query = "SELECT COUNT(*) FROM vw_NameSearchWeight WHERE SubscriberObjectId=? AND target_DistributionListObjectid=?";
                    break;
                default:
                    Logger.Log("(error) invalid object type passed to AddressWeightExists:" + pObjectType, true, true, false, false, false, false, false);
                    return false;
            }

            // GetCount receives the owner ID and then the target ID, matching the order of the two
            // placeholders in either query.
            int cnt = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetCount(query, pCxnUserObjectId, pObjectId);

            return cnt == 1;
        }

        #endregion

        #region external service references

        /// <summary>
        /// Recreates the user's links to external services. As a static method it works only from
        /// its arguments and static helpers. For each backed-up mapping row, the backup external
        /// service ID is translated with GetNewObjectId. A new mapping is then created on the
        /// destination for the destination user, with the row's other columns copied as text.
        /// </summary>
        private static void RestoreUserExternalServiceReferences(string pMdbUserObjectId, string pCxnUserObjectId)
        {
            Logger.Log("Entering RestoreUserExternalServiceReferences", true, true, false, true, false, false, false);
            DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "External Service";
            Logger.Log("    Restoring external service references for user", true, true, false, false, false, false, false);

            DataTable dataTable;
            var r = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM CUC_SubscriberExternalServiceMap WHERE SubscriberObjectId=?", out dataTable, false, pMdbUserObjectId);
            if (!r.Successful)
            {
                Logger.Log("(error) fetching external service references for user:" + r, true, true, false, false, false, false, false);
                return;
            }

            if (dataTable.Rows.Count == 0)
            {
                Logger.Log("    No external service references for this user");
                return;
            }

            string newExternalSvcObjectId;
            foreach (DataRow row in dataTable.Rows)
            {

                // A row is skipped, with an error logged, when the ID lookup fails or yields an
                // empty ID, so no mapping is created without a destination service ID.
                if (!DirectoryBackupDatabaseFunctions.GetNewObjectId(row["ExternalServiceObjectId"].ToString(), UnityObjectType.ExternalService, out newExternalSvcObjectId, true))
                {
                    Logger.Log("(error) finding previous external service ID mapping", true, true, false, false, false, false, false);
                    continue;
                }
                if (string.IsNullOrEmpty(newExternalSvcObjectId))
                {
                    Logger.Log("(error) empty new objectID returned for external service reference", true, true, false, false, false, false, false);
                    continue;
                }

                // Each row starts its own command; StartNewCommand must come before that row's
                // parameters.
                var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
                db.StartNewCommand("csp_subscriberexternalservicemapcreate", true);

                // Apart from the service and subscriber IDs, which are replaced with destination
                // IDs, every value is the backup row's string form.
                db.AddCommandParam("pEmailAddress", IfxType.LVarChar, row["EmailAddress"].ToString());
                db.AddCommandParam("pEmailAddressUseCorp", IfxType.Boolean, row["EmailAddressUseCorp"].ToString());
                db.AddCommandParam("pEnableCalendarCapability", IfxType.Boolean, row["EnableCalendarCapability"].ToString());
                db.AddCommandParam("pEnableMailboxSynchCapability", IfxType.Boolean, row["EnableMailboxSynchCapability"].ToString());
                db.AddCommandParam("pEnableMeetingCapability", IfxType.Boolean, row["EnableMeetingCapability"].ToString());
                db.AddCommandParam("pEnableTTSOfEmailCapability", IfxType.Boolean, row["EnableTTSOfEmailCapability"].ToString());
                db.AddCommandParam("pExternalServiceObjectId", IfxType.Char, newExternalSvcObjectId);
                db.AddCommandParam("pIsPrimaryMeetingService", IfxType.Boolean, row["IsPrimaryMeetingService"].ToString());
                db.AddCommandParam("pLoginType", IfxType.Integer, row["LoginType"].ToString());
                db.AddCommandParam("pSubscriberObjectId", IfxType.Char, pCxnUserObjectId);
                db.AddCommandParam("pUserID", IfxType.LVarChar, row["UserID"].ToString());
                db.AddCommandParam("pUserPassword", IfxType.VarChar, row["UserPassword"].ToString());
                db.AddCommandParam("pUserProfileNumber", IfxType.VarChar, row["UserProfileNumber"].ToString());

                string resultObjectId;
                r = db.ExecuteProc(out resultObjectId);
                if (!r.Successful)
                {
                    // A failed create is logged, and the loop continues with the next row.
                    Logger.Log("(error) creating new subscriber service mapping:" + r, true, true, false, false, false, false, false);
                }
            }

            // Logged after the loop however many rows were skipped or failed.
            Logger.Log("    External service references restored", true, true, false, false, false, false, false);
        }

        #endregion

        #region message handlers

        /// <summary>
        /// Restores the user's message actions and relay address onto the destination user's
        /// message handler, either modifying the existing handler or creating one. It runs only
        /// when the backup is at least version 7.0 and its database revision is at least 38.
        /// Otherwise it logs that there is no such data and returns.
        /// </summary>
        private void RestoreUsersMessageHandlers(string pMdbUserObjectId, string pCxnUserObjectId)
        {
            Logger.LogMethodEntry("RestoreUsersMessageHandlers", this);
            DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Message Action";

            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0) && DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 38)
            {
                Logger.Log("    Restoring user message actions", true, true, false, false, false, false, false);
            }
            else
            {
                Logger.Log("    No message action data in the backed up version.");
                return;
            }

            // All five values come from the user's Subscribers row; only the first returned row is
            // used.
            string query = "SELECT EmailAction, FaxAction, VoiceMailAction, DeliveryReceiptAction, RelayAddress FROM Subscribers WHERE ObjectID=?";
            DataTable dataTable;
            var r = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out dataTable, false, pMdbUserObjectId);
            if (!r.Successful)
            {
                Logger.Log("(error) fetching data in RestoreUsersMessageHandlers on Users.cs:" + r.ToString(), true, true, false, false, false, false, false);
                return;
            }

            if (dataTable.Rows.Count == 0)
            {
                Logger.Log("    No message action entries to restore for this user");
                return;
            }

            var row = dataTable.Rows[0];

            //If the relay address is cleared, customers will get an error on login...they must skip clean in this case
            if
            (
                (row["EmailAction"].ToString().Length > 0 && new Int16[] { 2, 3 }.Contains(Convert.ToInt16(row["EmailAction"]))) ||
                (row["FaxAction"].ToString().Length > 0 && new Int16[] { 2, 3 }.Contains(Convert.ToInt16(row["FaxAction"]))) ||
                (row["VoiceMailAction"].ToString().Length > 0 && new Int16[] { 2, 3 }.Contains(Convert.ToInt16(row["VoiceMailAction"]))) ||
                (row["DeliveryReceiptAction"].ToString().Length > 0 && new Int16[] { 2, 3 }.Contains(Convert.ToInt16(row["DeliveryReceiptAction"])))
            )
            {
                // The relay address is checked only when some action is 2 or 3. For example,
                // EmailAction=3 with an empty RelayAddress skips the whole restore, while
                // EmailAction=1 with an empty RelayAddress goes ahead. The length tests keep empty
                // action values away from Convert.ToInt16, which throws on non-numeric text.
                if (row["RelayAddress"].ToString().Length == 0)
                {
                    Logger.Log("    Message action data contains an empty RelayAddress - skipping");
                    return;
                }
            }

            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            query = "Select ObjectId from vw_MessageHandler WHERE SubscriberObjectId=?";
            // If the destination user already has a handler, it is modified by its ObjectId; if
            // not, one is created for the user's ObjectId. The same length test is repeated below
            // to pick the matching ExecuteProc overload.
            string messageHandlerObjectId = db.GetSingleValueFromQuery(query, true, "", pCxnUserObjectId);

            if (messageHandlerObjectId.Length > 0)
            {
                db.StartNewCommand("csp_messagehandlermodify", true);
                db.AddCommandParam("pObjectId", IfxType.Char, messageHandlerObjectId);
            }
            else
            {
                db.StartNewCommand("csp_messagehandlercreate", true);
                db.AddCommandParam("pSubscriberObjectId", IfxType.Char, pCxnUserObjectId);
            }

            // The five values are passed as the backup's strings for both modify and create, so
            // empty action columns reach the procedure as empty strings.
            db.AddCommandParam("pEmailAction", IfxType.Integer, row["EmailAction"].ToString());
            db.AddCommandParam("pFaxAction", IfxType.Integer, row["FaxAction"].ToString());
            db.AddCommandParam("pVoicemailAction", IfxType.Integer, row["VoiceMailAction"].ToString());
            db.AddCommandParam("pDeliveryReceiptAction", IfxType.Integer, row["DeliveryReceiptAction"].ToString());
            db.AddCommandParam("pRelayAddress", IfxType.LVarChar, row["RelayAddress"].ToString());

            if (messageHandlerObjectId.Length > 0)
            {
                r = db.ExecuteProc();
            }
            else
            {
                string resultObjectId;
                r = db.ExecuteProc(out resultObjectId);
            }
            // A failure from either procedure is logged, and the success line below is skipped.
            if (!r.Successful)
            {
                Logger.Log("(error) executing proc in RestoreUserMessageHandlers on Users.cs:" + r.ToString(), true, true, false, false, false, false, false);
                return;
            }

            Logger.Log("        Message actions restored");
        }

        #endregion

        #region Enums

        /// <summary>
        /// Only custom ones significant to the CallHandlerActivation table are included
        /// </summary>
        [Flags]
        public enum DayEnum : int
        {
            /// <summary>
            /// Values are powers of two so days combine bitwise: Monday|Friday is 1+16=17, the five
            /// weekdays give 31 and all seven give 127.
            /// </summary>
            Monday = 1,
            Tuesday = 2,
            Wednesday = 4,
            Thursday = 8,
            Friday = 16,
            Saturday = 32,
            Sunday = 64
        }

        /// <summary>
        /// Note this has nothing to do with Connection's message action numbers
        /// </summary>
        public enum NotificationDeviceTypes : int
        {
            /// <summary>
            /// Values 0 to 4 are set explicitly, so reordering the members does not change the
            /// stored numbers.
            /// </summary>
            Conversation = 0,
            Pager = 1,
            Smtp = 2,
            Sms = 3,
            Html = 4,
        }

        #endregion
    }
}
