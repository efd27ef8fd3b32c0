/*
 * Restores one user's corporate email address, SMTP proxy addresses, primary fax number and
 * alternate extensions from the backup database into the destination Connection database. Each
 * restore method reads rows from DirectoryBackupDatabaseFunctions keyed by the backup user's
 * object id. It then checks the destination, through
 * GlobalItems.DestinationConnectionServer.DatabaseFunctions, for an existing record or a
 * conflicting owner before calling a stored procedure. A procedure call is built in strict order:
 * StartNewCommand, then AddCommandParam calls, then ExecuteProc, so parameters added after a
 * branch join whichever command that branch started. Query and procedure failures are logged and
 * end that item instead of throwing.
 */
namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics;
	using System.Linq;
	using IBM.Data.Informix;
	using Calranex.Utility;

	public partial class Users : IDisposable
	{
        /// <summary>
        /// Copies the backup user's corporate address onto the destination user through
        /// csp_SubscriberModify. A clash with another destination user is only logged as a warning,
        /// and the address is still written because the procedure is told to permit global
        /// duplicates. A missing, empty or non-single backup row ends the method with a log entry
        /// and no write.
        /// </summary>
        private void RestoreUsersCorporateEmailAddress(string pMdbUserObjectId, string pCxnUserObjectId, string pAlias) {
            Logger.LogMethodEntry("RestoreUsersCorporateEmailAddress", this);

            // Only Connection backups older than 7.0(1) are skipped here; a Unity backup of any
            // version falls through to the fetch.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection && !DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 1, 0, 0)) {
                Logger.Log("Version of backup is not at least 7.0(1) of Connection or Unity - no corporate addreses to be restored.");
                return;
            }

            Logger.Log("    Restoring corporate address for user with alias=" + pAlias);
            DataTable oTable;
            var oResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT SMTPAddress, EmailAddress FROM Subscribers WHERE ObjectID=?", out oTable, false, pMdbUserObjectId);
            if (!oResult.Successful) {
                Logger.Log("(error) fetching data in RestoreUsersCorporateEmailAddress:" + oResult, true, true);
                return;
            }
            // Zero rows and more than one row for the backup object id both abort, although the
            // message mentions only the empty case.
            if (oTable.Rows.Count != 1) {
                Logger.Log("(error) no rows returned for corporate email fetch in RestoreUsersCorporateEmailAddress", true, true);
                return;
            }

            DataRow oRow = oTable.Rows[0];
            string sCorporateEmailAddress;
            // Connection backups hold the address in EmailAddress and Unity backups hold it in
            // SMTPAddress, so the column is picked by the backup's product.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection) {
                sCorporateEmailAddress = oRow["EmailAddress"].ToString();
            }
            else {
                sCorporateEmailAddress = oRow["SMTPAddress"].ToString();
            }
            if (String.IsNullOrEmpty(sCorporateEmailAddress)) {
                Logger.Log("(information) empty email address encountered in backup in RestoreUsersCorporateEmailAddress", true, true);
                return;
            }

            string sConflictDescription;
            // The conflict check is advisory here: its result only adds a warning and never skips
            // the write below.
            if (IsCorporateEmailAddressDuplicate(pCxnUserObjectId, sCorporateEmailAddress, out sConflictDescription)) {
                Logger.Log(String.Format("(warning) the corporate email address [{0}] conflicts with another user:[{1}].  This isn't necessarily a problem unless you are also generating proxy addressed from your corporate email addresses will will result in an error. The corporate email will be set for this user but you will want to review this andtake appropriate action.", sCorporateEmailAddress, sConflictDescription), true, true);
            }

            var oCnxDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            oCnxDb.StartNewCommand("csp_SubscriberModify");
            oCnxDb.AddCommandParam("pObjectId", IfxType.Char, pCxnUserObjectId);
            oCnxDb.AddCommandParam("pEmailAddress", IfxType.LVarChar, sCorporateEmailAddress);
            oCnxDb.AddCommandParam("pPermitGlobalDupSmtpAddress", IfxType.SmallInt, 1);   // this is needed because we need to allow conflicts and we'll report on them being present so someone can decide whetehr or not to remove proxy addrssses and re-execute
            var oAddCorporateResult = oCnxDb.ExecuteProc();
            if (!oAddCorporateResult.Successful) {
                Logger.Log("(error) adding corporate address in RestoreUsersCorporateEmailAddress on Users.cs:" + oAddCorporateResult, true, true);
                return;
            }

            Logger.Log("        corporate address added.");
        }

        private bool IsCorporateEmailAddressDuplicate(string pSubscriberObjectId, string pEmailAddress, out string pConflictDescription) {
            pConflictDescription = "";

            DataTable oTable;
            var oResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT Alias, DisplayName, ObjectId, DTMFAccessId FROM vw_User WHERE ObjectId<>? AND fn_tolower(EmailAddress)=?", out oTable, false, pSubscriberObjectId, pEmailAddress?.ToLowerInvariant());
            if (!oResult.Successful) {
                Logger.Log("(error) fetching data in IsCorporateEmailAddressDuplicate:" + oResult, true, true);
                return false;
            }
            if (oTable.Rows.Count <= 0) return false;

            DataRow oRow = oTable.Rows[0];
            pConflictDescription = String.Format("User with alias={0}, display name={1} and extension={2}", oRow["Alias"], oRow["DisplayName"], oRow["DTMFAccessId"]);
            return true;
        }
        /// <summary>
        /// Creates one destination proxy address for each SMTPProxy row of the backup user. Each
        /// row stands alone: a conflict or a failed procedure call is logged and the loop moves to
        /// the next row, so one bad address does not stop the rest.
        /// </summary>
        private void RestoreUsersProxyAddresses(string pMdbUserObjectId, string pCxnUserObjectId, string pAlias) {
            Logger.LogMethodEntry("RestoreUsersProxyAddresses", this);
            Logger.Log("    Restoring proxy addresses for user with alias=" + pAlias);

            // Unlike the corporate address gate, this version gate applies to Unity and Connection
            // backups alike.
            if (!DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 1, 0, 0)) {
                Logger.Log("Version of backup is not at least 7.0(1) of Connection - no proxy addreses to be restored.");
                return;
            }

            DataTable oTable;
            var oResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM SMTPProxy WHERE SubscriberObjectID=?", out oTable, false, pMdbUserObjectId);
            if (!oResult.Successful) {
                Logger.Log("(error) fetching data in RestoreUsersProxyAddresses:" + oResult, true, true);
                return;
            }

            // Rows are handled one by one, and an address skipped or failed here does not undo
            // addresses already created for the user.
            foreach (DataRow oRow in oTable.Rows) {
                Logger.Log("    SMTPPRoxy=" + oRow["SMTPAddress"]);

                // In hot mode the pre-check below is skipped. On destinations at 8.0 or later the
                // procedure is then given pPermitGlobalDupSmtpAddress, so duplicates are accepted
                // by the call itself.
                string sConflictDescription;
                // the database layer will throw an error if we insert a conflicting SMTPProxyAddress, so lets do a quick check first so we can skip it.
                if (GlobalItems.RestoreMode != COBRASRestoreType.HotModeConnectionToConnection && IsProxyAddressDuplicate(pCxnUserObjectId, oRow["SMTPAddress"].ToString(), out sConflictDescription)) {
                    Logger.Log(String.Format("(warning) proxy address [{0}] conflicts with the SMTP Proxy address of another user in the Connection directory and will be skipped:{1}", oRow["SMTPAddress"], sConflictDescription), true, true);
                    continue;
                }

                var oCnxDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
                oCnxDb.StartNewCommand("csp_SMTPProxyAddressCreate");
                oCnxDb.AddCommandParam("pObject_GlobalUserObjectID", IfxType.Char, pCxnUserObjectId);
                oCnxDb.AddCommandParam("PSMTPAddress", IfxType.LVarChar, oRow["SMTPAddress"].ToString());
                // The two extra flags go only to destinations at version 8.0 or later; older
                // destinations receive just the owner and address parameters.
                if (GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(8, 0, 0, 0, 0)) {
                    // we eventually ran into code where we interrupt the restore in the middle and then start it again and it refused to import users that
                    // had already been imported and thusly had proxies.  Will allow no-ops if the proxy already exists which will make it act more like the install program when they already exist
                    oCnxDb.AddCommandParam("pNoOpIfAlreadyExists", IfxType.SmallInt, 1);
                    if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection) {
                        oCnxDb.AddCommandParam("pPermitGlobalDupSmtpAddress", IfxType.SmallInt, 1); // Must be set only in hot-mode because cold-mode doesn't restore enough data to do it right
                    }
                }
                
                string sNewSmtpProxyAddressObjectId;
                var oCxnResult = oCnxDb.ExecuteProc(out sNewSmtpProxyAddressObjectId, "");
                if (!oCxnResult.Successful) {
                    Logger.Log("(error) adding proxy address in RestoreUserProxyAddress on Users.cs:" + oCxnResult, true, true);
                    continue;
                }

                Logger.Log("        address added.");
            }
        }

        /// <summary>
        /// Checks a proxy address for an exact match against the SMTP addresses of every other
        /// global user, joining vw_GlobalUser to vw_SMTPAddress on the owner's object id. Unlike
        /// the corporate check, the address is passed as given rather than lowered. Empty input and
        /// failed queries both return false, and only the first conflicting owner is described.
        /// </summary>
        private bool IsProxyAddressDuplicate(string pCxnUserObjectId, string pProxyAddress, out string pConflictDescription) {
            pConflictDescription = "";

            // An empty address stops an attached debugger and then counts as no conflict, so the
            // caller goes on to try creating it.
            if (String.IsNullOrEmpty(pProxyAddress)) {
                if (Debugger.IsAttached) {
                    Debugger.Break();
                }
                return false;
            }

            DataTable oTable;
            var oResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking ("SELECT vw_GlobalUser.Alias,vw_GlobalUser.DisplayName FROM vw_GlobalUser INNER JOIN vw_SMTPAddress ON vw_GlobalUser.ObjectID=vw_SMTPAddress.object_globaluserobjectid WHERE vw_SMTPAddress.smtpaddress=? AND vw_GlobalUser.ObjectID<>?", out oTable, false, pProxyAddress, pCxnUserObjectId);
            if (!oResult.Successful) {
                Logger.Log("(error) in IsProxyAddressDuplicate on Users.cs:" + oResult, true, true);
                return false;
            }
            if (oTable.Rows.Count == 0) return false;

            DataRow oRow = oTable.Rows[0];
            pConflictDescription = String.Format ("Global user with alias={0}, Display Name={1}", oRow["Alias"], oRow["DisplayName"]);
            return true;
        }

        /// <summary>
        /// Upserts the user's primary fax number. When IsFaxSendNumberPresentForUser reports an
        /// existing record, that object id is modified; otherwise a new phone number owned by the
        /// user is created with pIsPrimaryFax set. The same string fills the phone, dialable and
        /// searchable numbers in both paths. A failure is logged but not reported to the caller.
        /// </summary>
        private void RestorePrimaryFaxNumber(string pCxnUserObjectId, string pPrimaryFaxPhoneNumber) {
            Logger.LogMethodEntry("RestorePrimaryFaxNumber", this);

            var oCnxDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            DbFetchResult oCxnResult;
            if (IsFaxSendNumberPresentForUser(pCxnUserObjectId, out var sExistingFaxSendNumberObjectId)) {
                oCnxDb.StartNewCommand("csp_PhoneNumberModify");
                oCnxDb.AddCommandParam("pObjectId", IfxType.Char, sExistingFaxSendNumberObjectId);
                oCnxDb.AddCommandParam("pPhoneNumber", IfxType.VarChar, pPrimaryFaxPhoneNumber);
                oCnxDb.AddCommandParam("pDialablePhoneNumber", IfxType.VarChar, pPrimaryFaxPhoneNumber);
                oCnxDb.AddCommandParam("pSearchablePhoneNumber", IfxType.VarChar, pPrimaryFaxPhoneNumber);
                oCnxDb.AddCommandParam("pNoRestrictionTableCheck", IfxType.Boolean, false);
                oCxnResult = oCnxDb.ExecuteProc();
            } else {
                oCnxDb.StartNewCommand("csp_PhoneNumberCreate");
                oCnxDb.AddCommandParam("pIsPrimaryFax", IfxType.Boolean, true);
                oCnxDb.AddCommandParam("pNoRestrictionTableCheck", IfxType.Boolean, false);
                oCnxDb.AddCommandParam("pPhoneNumber", IfxType.VarChar, pPrimaryFaxPhoneNumber);
                oCnxDb.AddCommandParam("pDialablePhoneNumber", IfxType.VarChar, pPrimaryFaxPhoneNumber);
                oCnxDb.AddCommandParam("pSearchablePhoneNumber", IfxType.VarChar, pPrimaryFaxPhoneNumber);
                oCnxDb.AddCommandParam("pPhoneType", IfxType.Integer, 7);
                oCnxDb.AddCommandParam("pOwner_UserObjectId", IfxType.Char, pCxnUserObjectId);
                oCxnResult = oCnxDb.ExecuteProc(out string sNewFaxPhoneNumberObjectId, "");
            }

            if (!oCxnResult.Successful) {
                Logger.Log("(error) in RestorePrimaryFaxNumber on Users.cs" + oCxnResult, true, true);
            }
        }

        /// <summary>
        /// Reads every DTMFAccessID row whose parent is the backup user and routes each one by its
        /// Alias. A numeric alias is compared by value, not length: 3 or 10 take the admin path,
        /// while 11 or 25 take the Connection self-added path. A non-numeric alias longer than ten
        /// characters goes to the Unity self-added path when it starts with USER_DEFINED_ALT_EXT_,
        /// case ignored, and to the admin path otherwise.
        /// </summary>
        private void RestoreUsersAlternateExtensions(string pMdbUserObjectId, string pCxnUserObjectId, string pAlias) {
            Logger.LogMethodEntry("RestoreUsersAlternateExtensions", this);
            Logger.Log("    Restoring admin added alternate extensions for subscriber with alias=" + pAlias);

            DataTable oTable;
            var oResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM DTMFAccessID WHERE ParentObjectID=?", out oTable, false, pMdbUserObjectId);
            if (!oResult.Successful) {
                Logger.Log("(error) fetching data in UpdateUsersAdminAddedAlternateExtensions:" + oResult, true, true);
                return;
            }

            if (oTable.Rows.Count == 0) {
                Logger.Log("        No admin alternate extensions found for this user");
                return;
            }
            
            foreach (DataRow oRow in oTable.Rows) {
                // Numeric extensions are admin added alternate extensions and anything longer is a user self-added.
                int pAlt;
                // TryParse accepts a leading sign and surrounding spaces, so an alias such as -5
                // parses and takes the admin path.
                if (int.TryParse(oRow["Alias"].ToString(), out pAlt)) {
                    if (pAlt > 10) {
                        UpdateUsersSelfAddedAlternateExtension_Cxn(pCxnUserObjectId, oRow);
                    } else {
                        UpdateUsersAdminAddedAlternateExtension(pCxnUserObjectId, oRow);
                    }
                } else {
                    // since it's not numeric we are looking for specially named ones which are self-added alternate extensions from Unity
                    if (oRow["Alias"].ToString().Length > 10) {
                        if (oRow["Alias"].ToString().StartsWith("USER_DEFINED_ALT_EXT_", StringComparison.InvariantCultureIgnoreCase)) {
                            UpdateUsersSelfAddedAlternateExtension_Unity(pCxnUserObjectId, oRow);
                        } else {
                            UpdateUsersAdminAddedAlternateExtension(pCxnUserObjectId, oRow);
                        }
                    } else {
                        // Non-numeric aliases of ten characters or fewer, such as abc, match no
                        // rule and are logged and skipped.
                        Logger.Log("(warning) invalid alias for alternate extension encountered in RestoreUsersAlternateextensions:" + oRow["Alias"], true, true);
                    }
                }
            }
        }
        /// <summary>
        /// Creates or modifies one admin-added alternate extension for the destination user, then
        /// records the destination object id in the backup's DTMFAccessId mapping. The partition is
        /// resolved first because both the presence check and the conflict check are scoped to it.
        /// An extension already owned by another destination object in that partition is skipped
        /// without touching the mapping.
        /// </summary>
        private void UpdateUsersAdminAddedAlternateExtension(string pCxnUserObjectId, DataRow pMdbDtmfAccessIdRow) {
            Logger.LogMethodEntry("UpdateUsersAlternateExtension", this);

            // _defaultPartition is the fallback whenever a mapping route fails; both failure
            // branches only warn and keep it.
            string sPartitionObjectId = _defaultPartition;
            string sNewPartition;
            var oCnxDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            // Backups at 7.0 or later carry a partition on each extension, which is mapped to its
            // new id. Older backups do not, so the partition is derived from the parent user
            // instead.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0)) {
                if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pMdbDtmfAccessIdRow["PartitionObjectID"].ToString(), UnityObjectType.Partition, out sNewPartition)) {
                    sPartitionObjectId = sNewPartition;
                } else {
                    if (Debugger.IsAttached) {
                        Debugger.Break();
                    }
                    Logger.Log("(warning) no partition mapping found for partitionObjectId in UpdateUsersAdminAddedAlternateExtensions:" + pMdbDtmfAccessIdRow["PartitionObjectID"], true, true);
                }
            } else {
                if (DirectoryBackupDatabaseFunctions.GetNewPartitionFromUserObjectId(pMdbDtmfAccessIdRow["ParentObjectID"].ToString(), out sNewPartition)) {
                    sPartitionObjectId = sNewPartition;
                } else {
                    Logger.Log("(warning) could not resolve user's partition reference in UpdateUsersAdminAddedAlternateExtensions on Users.cs - using the default partition instead.", true, true);
                }
            }

            string sDatabaseAction;
            string sCxnDtmfAccessIdObjectId;
            // Leading plus signs are removed for both lookups, so +4100 is looked up as 4100.
            var sPhoneNumber = pMdbDtmfAccessIdRow["DTMFAccessId"].ToString().TrimStart('+');
            // An extension already on this user in this partition is modified by its object id.
            // Otherwise the number must be free in the partition before a create, which sends
            // pUserDefined false and an index derived from the alias.
            if (IsAlternateExtensionPresentForUser(pCxnUserObjectId, sPhoneNumber, sPartitionObjectId, out sCxnDtmfAccessIdObjectId)) {
                Logger.Log("        Modifying existing alternate extension:" + pMdbDtmfAccessIdRow["DTMFAccessId"], true);
                sDatabaseAction = "csp_dtmfaccessidModify";
                oCnxDb.StartNewCommand(sDatabaseAction);
                oCnxDb.AddCommandParam("pObjectId", IfxType.Char, sCxnDtmfAccessIdObjectId);
            } else {
                string sConflictingExtensionOwnerObjectId;
                if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.ExtensionExists(sPhoneNumber, sPartitionObjectId, out sConflictingExtensionOwnerObjectId)) {
                    Logger.Log(String.Format("(warning) the admin added alternate extension being restored for this user:{0} is being used by another object in the Connection database:{1}", pCxnUserObjectId, sConflictingExtensionOwnerObjectId), true, true);
                    return;
                }
                Logger.Log("        Adding new admin added alternate extension:" + pMdbDtmfAccessIdRow["DTMFAccessId"], true);
                sDatabaseAction = "csp_dtmfaccessidcreate";
                oCnxDb.StartNewCommand(sDatabaseAction);
                oCnxDb.AddCommandParam("pParent_SubscriberOBjectID", IfxType.Char, pCxnUserObjectId);
                oCnxDb.AddCommandParam("pUserDefined", IfxType.Boolean, false);
                int iIndex = GetAlternateExtensionIndexFromAlias(pMdbDtmfAccessIdRow["Alias"].ToString());
                oCnxDb.AddCommandParam("pIdIndex", IfxType.Integer, iIndex);
            }

            // These parameters are appended to whichever of the two commands was started above, so
            // they must stay after the branch. The access id here is taken from the row unchanged.
            oCnxDb.AddCommandParam("pDTMFAccessID", IfxType.VarChar, pMdbDtmfAccessIdRow["DTMFAccessId"].ToString());
            // A description that is empty or a lone NUL character is left out, so pDisplayName is
            // not sent at all.
            if (!string.IsNullOrEmpty(pMdbDtmfAccessIdRow["Description"].ToString()) && !pMdbDtmfAccessIdRow["Description"].ToString().Equals("\0")) {
                oCnxDb.AddCommandParam("pDisplayName", IfxType.VarChar, pMdbDtmfAccessIdRow["Description"].ToString().QuerySafe());
            }
            oCnxDb.AddCommandParam("pPartitionObjectId", IfxType.Char, sPartitionObjectId);

            DbFetchResult oCnxResult;
            // An empty id after the presence check selects the create call, which writes the new
            // object id into the same variable; a filled id means the existing record is modified.
            // Either failure returns before the mapping update, so that backup row is not
            // remapped.
            if (String.IsNullOrEmpty(sCxnDtmfAccessIdObjectId)) {
                oCnxResult = oCnxDb.ExecuteProc(out sCxnDtmfAccessIdObjectId, "");
                if (!oCnxResult.Successful) {
                    Logger.Log("(error) creating new alternate extesnion in UpdateUsersAlternateExtension:" + oCnxResult, true, true);
                    return;
                }
            } else {
                oCnxResult = oCnxDb.ExecuteProc();
                if (!oCnxResult.Successful) {
                    Logger.Log("(error) updating existing alternate extesnion in UpdateUsersAlternateExtension:" + oCnxResult, true, true);
                    return;
                }
            }

            // update mapping record with new cxn objectId
            if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE DTMFAccessId SET NewObjectId=? WHERE ObjectId=?", sCxnDtmfAccessIdObjectId, pMdbDtmfAccessIdRow["ObjecTId"].ToString())) {
                Logger.Log("(error) updating newObjectID mapping in UpdateUsersAlternateExtension on Users.cs", true, true);
            }


            // Conversation overrides are copied from the backup extension to its destination id
            // only for backups at 7.0 or later. A failed mapping update above is logged and does
            // not stop this step.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0)) {
                AddAlternateExtensionConversationOverrides(pMdbDtmfAccessIdRow["ObjectId"].ToString(), sCxnDtmfAccessIdObjectId);
            }
        }

        /// <summary>
        /// Restores a Connection self-added alternate extension, which the backup stores as a
        /// CUC_PhoneNumber row with the same owner and number as the DTMFAccessID row. Only the
        /// first matching phone row is used, and its partition, dialable, searchable, type and
        /// display values are copied. After a successful write on a backup at 7.0 or later, the
        /// matching DTMF access ids on both sides are looked up so conversation overrides can be
        /// copied between them.
        /// </summary>
        private void UpdateUsersSelfAddedAlternateExtension_Cxn(string pCxnUserObjectId, DataRow pMdbDtmfAccessIdRow) {
            Logger.LogMethodEntry("UpdateUsersSelfAddedAlternateExtension_Cxn", this);
            string sSql = "SELECT * FROM CUC_PhoneNumber WHERE Owner_UserObjectID=? AND PhoneNumber=?";

            DataTable result;
            DbFetchResult dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(sSql, out result, false, pMdbDtmfAccessIdRow["ParentObjectId"], pMdbDtmfAccessIdRow["DtmfAccessId"]);
            if (!dbResult.Successful) {
                Logger.Log("(error) fetching data in UpdateUsersSelfAddedAlternateExtension_Cxn:" + dbResult, true, true);
                return;
            }
            if (result.Rows.Count == 0) {
                Logger.Log("    No user added alternate extensions found for user in backup.");
                return;
            }

            var oCxnDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            DataRow oRow = result.Rows[0];
            string sPartitionObjectId = _defaultPartition;
            string sNewPartition;
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0)) {
                if (DirectoryBackupDatabaseFunctions.GetNewObjectId(oRow["PartitionObjectID"].ToString(), UnityObjectType.Partition, out sNewPartition)) {
                    sPartitionObjectId = sNewPartition;
                } else {
                    if (Debugger.IsAttached) {
                        Debugger.Break();
                    }
                    Logger.Log("(warning) no partition mapping found for partitionObjectId in UpdateUsersSelfAddedAlternateExtension_Cxn:" + oRow["PartitionObjectID"], true, true);
                }
            } else {
                // Older backups resolve the partition from the phone row's owner, which the query
                // above has already matched to the access id row's parent.
                if(DirectoryBackupDatabaseFunctions.GetNewPartitionFromUserObjectId(oRow["Owner_UserObjectId"].ToString(), out sNewPartition)) {
                    sPartitionObjectId = sNewPartition;
                } else {
                    Logger.Log("(warning) could not resolve user's partition reference in UpdateUsersSelfAddedAlternateExtension_Cxn on Users.cs - using the default partition instead.", true, true);
                }
            }

            const string sDatabaseAction = "csp_PhoneNumberModify";
            string sCxnPhoneNumberObjectId;
            bool bCreateNewRecord = false;
            // Whether the record exists decides the procedure and sets bCreateNewRecord. That flag
            // later picks the ExecuteProc overload that returns the new object id.
            if (IsUserAddedAlternateExtensionPresentForUser(pCxnUserObjectId, oRow["PhoneNumber"].ToString(), out sCxnPhoneNumberObjectId)) {
                Logger.Log("        Modifying existing alternate extension:" + oRow["PhoneNumber"], true, true);
                oCxnDb.StartNewCommand(sDatabaseAction);
                oCxnDb.AddCommandParam("pObjectId", IfxType.Char, sCxnPhoneNumberObjectId);
            } else {
                string sConflictingExtensionOwnerObjectId;
                if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.ExtensionExists(oRow["PhoneNumber"].ToString(), sPartitionObjectId, out sConflictingExtensionOwnerObjectId)) {
                    Logger.Log(String.Format("(warning) the user added alternate extension being restored for this user:{0} is being used by another object in the Connection database:{1}", pCxnUserObjectId, sConflictingExtensionOwnerObjectId), true, true);
                    return;
                }
                bCreateNewRecord = true;
                Logger.Log("        Adding new admin added alternate extension:" + oRow["PhoneNumber"], true);
                oCxnDb.StartNewCommand("csp_PhoneNumberCreate");
                oCxnDb.AddCommandParam("pOwner_UserObjectID", IfxType.Char, pCxnUserObjectId);
            }

            oCxnDb.AddCommandParam("pPhoneNumber", IfxType.VarChar, oRow["PhoneNumber"].ToString());
            oCxnDb.AddCommandParam("pAutoLogon", IfxType.Boolean, true);
            oCxnDb.AddCommandParam("pNoRestrictionTableCheck", IfxType.Boolean, true);
            oCxnDb.AddCommandParam("pDialablePhoneNumber", IfxType.VarChar, oRow["DialablePhoneNumber"].ToString());
            oCxnDb.AddCommandParam("pSearchablePhoneNumber", IfxType.VarChar, oRow["SearchablePhoneNumber"].ToString());
            // The backed-up phone type is kept as is, unlike the Unity path, which assigns a fresh
            // slot.
            oCxnDb.AddCommandParam("pPhoneType", IfxType.SmallInt, oRow["PhoneType"].ToString());
            oCxnDb.AddCommandParam("pDisplayName", IfxType.VarChar, oRow["DisplayName"].ToString());
            oCxnDb.AddCommandParam("pPartitionObjectID", IfxType.Char, sPartitionObjectId);

            DbFetchResult oCnxResult;

            if (bCreateNewRecord) {
                oCnxResult = oCxnDb.ExecuteProc(out sCxnPhoneNumberObjectId, "");
            } else {
                oCnxResult = oCxnDb.ExecuteProc();
            }

            if (!oCnxResult.Successful) {
                Logger.Log("(error) executing proc in UpdateUsersSelfAddedAlternateExtension_Cxn:" + oCnxResult, true, true);
                return;
            }

            if (sCxnPhoneNumberObjectId.Length > 0) {
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0)) {
                    // The destination access id is found by number, mapped partition and
                    // destination user. The backup one is found with the backup row's own
                    // partition and parent ids, because each database keeps its own object ids.
                    sSql = "SELECT ObjectID from vw_DTMFAccessID WHERE DTMFAccessID=? AND PartitionObjectId=? AND parent_subscriberobjectid=?";
                    string sCxnDtmfAccessIdObjectId = oCxnDb.GetSingleValueFromQuery(sSql, false, "", new object[] { oRow["Phonenumber"], sPartitionObjectId, pCxnUserObjectId });

                    sSql = "SELECT ObjectID from DTMFAccessID WHERE DTMFAccessID=? AND PartitionObjectId=? AND ParentObjectid=?";
                    string sMdbDtmfAccessIdObjectId = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(sSql, false, "", new object[] { oRow["Phonenumber"], pMdbDtmfAccessIdRow["PartitionObjectId"], pMdbDtmfAccessIdRow["ParentObjectId"] });

                    AddAlternateExtensionConversationOverrides(sMdbDtmfAccessIdObjectId, sCxnDtmfAccessIdObjectId);
                }
            }
        }

        /// <summary>
        /// Restores a Unity self-added alternate extension, marked by its USER_DEFINED_ALT_EXT_
        /// alias, as a destination phone number with auto logon. The partition comes from the
        /// destination user's own subscriber record rather than from a backup mapping, and an empty
        /// result ends the method. Unlike the other two update paths, it writes no mapping back to
        /// the backup and copies no conversation overrides.
        /// </summary>
        private void UpdateUsersSelfAddedAlternateExtension_Unity(string pCxnUserObjectId, DataRow pMdbDtmfAccessIdRow) {
            var oCxnDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;



            string sPartitionObjectId = oCxnDb.GetSingleValueFromQuery("SELECT PartitionObjectID from vw_subscriber WHERE ObjectId=?", false, "", new object[] { pCxnUserObjectId });
            if (sPartitionObjectId.Length == 0) {
                Logger.Log("(error) failed to fetch partition in UpdateUsersSelfAddedAlternateExtension_Unity on Users.cs" + pCxnUserObjectId, true, true);
                return;
            }

            
            const string sDatabaseAction = "csp_PhoneNumberModify";
            string sCxnPhoneNumberObjectId;
            string sConflictingExtensionOwnerObjectId;
            bool bCreateNewRecord = false;
            if (IsUserAddedAlternateExtensionPresentForUser(pCxnUserObjectId, pMdbDtmfAccessIdRow["DTMFAccessID"].ToString(), out sCxnPhoneNumberObjectId)) {
                Logger.Log("        Modifying existing alternate extension:" + pMdbDtmfAccessIdRow["DTMFAccessID"], true);
                oCxnDb.StartNewCommand(sDatabaseAction);
                oCxnDb.AddCommandParam("pObjectId", IfxType.Char, sCxnPhoneNumberObjectId);
            } else {
                // The conflict check uses the destination user's partition, so a number already
                // held by another object there is skipped with a warning.
                if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.ExtensionExists(pMdbDtmfAccessIdRow["DTMFAccessId"].ToString(), sPartitionObjectId, out sConflictingExtensionOwnerObjectId)) {
                    Logger.Log(String.Format("(warning) the user added alternate extension being restored for this user:{0} is being used by another object in the Connection database:{1}", pCxnUserObjectId, sConflictingExtensionOwnerObjectId), true, true);
                    return;
                }
                bCreateNewRecord = true;
                Logger.Log("        Adding new user added alternate extension:" + pMdbDtmfAccessIdRow["DTMFAccessId"], true);
                oCxnDb.StartNewCommand("csp_PhoneNumberCreate");
                oCxnDb.AddCommandParam("pOwner_UserObjectID", IfxType.Char, pCxnUserObjectId);
            }

            // A slot is computed on both the create and the modify path, so a modified record is
            // also sent a new pPhoneType. Because the record's own type counts as used, the slot
            // can differ from its current one. When the slot query fails the value is 0, and it is
            // sent as is.
            int iPhoneType = GetNextAvailablePhoneTypeSlot(pCxnUserObjectId);
            oCxnDb.AddCommandParam("pPhoneNumber", IfxType.VarChar, pMdbDtmfAccessIdRow["DTMFAccessId"].ToString());
            oCxnDb.AddCommandParam("pAutoLogon", IfxType.Boolean, true);
            oCxnDb.AddCommandParam("pNoRestrictionTableCheck", IfxType.Boolean, true);
            oCxnDb.AddCommandParam("pPhoneType", IfxType.SmallInt, iPhoneType);
            oCxnDb.AddCommandParam("pPartitionObjectID", IfxType.Char, sPartitionObjectId);
            if (pMdbDtmfAccessIdRow["description"].ToString().Length > 0) {
                oCxnDb.AddCommandParam("pDisplayName", IfxType.VarChar, pMdbDtmfAccessIdRow["description"].ToString());
            }

            DbFetchResult oCnxResult;

            if (bCreateNewRecord) {
                oCnxResult = oCxnDb.ExecuteProc(out sCxnPhoneNumberObjectId, "");
            } else {
                oCnxResult = oCxnDb.ExecuteProc();
            }

            if (!oCnxResult.Successful) {
                Logger.Log("(error) executing proc in UpdateUsersSelfAddedAlternateExtension_Cxn:" + oCnxResult, true, true);
                return;
            }

        }

        /// <summary>
        /// Picks a phone type for a Unity self-added extension from the types the destination
        /// user's phone numbers already use. On a successful query it never returns less than 14: a
        /// user with no phone numbers gets 14. When the query fails it returns 0.
        /// </summary>
        private int GetNextAvailablePhoneTypeSlot(string pCxnUserObjectId) {
            int iDefaultReturnVal = 14;    // allow for the possibility we may be added more admin ones like alt ext 11 -13 and we'll assign user defined ones starting at 14
            DataTable oCnxTable;
            var oCnxResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT PhoneType from vw_PhoneNumber WHERE owner_userobjectid=? ORDER by PhoneType ASC", out oCnxTable, false, pCxnUserObjectId);
            if (!oCnxResult.Successful) {
                Logger.Log("(error) fetching data in GetNextAvailablePhoneTypeSlot on Users.cs:" + oCnxResult, true, true);
                return 0;
            }

            if (oCnxTable == null || oCnxTable.Rows.Count == 0) {
                return iDefaultReturnVal;
            }

            List<int> iUsedSlots = oCnxTable.Rows.Cast<DataRow>().Select(oRow => oRow[0].ToString().ToInt()).ToList();
            // Among used types of 13 or more, each one whose successor is unused is a candidate,
            // and the smallest candidate plus one is returned. For example, {1, 7} has no
            // candidate and gives 14, and {13, 14, 16} has candidates 14 and 16, giving 15. {15}
            // gives 16 and leaves 14 free, because only gaps directly above a used type are found.
            iDefaultReturnVal = iUsedSlots.Where(n => ! iUsedSlots.Select(nu => nu).Contains(n+1)  &&  n >= 13).OrderBy(n => n).Select(n => n + 1).DefaultIfEmpty(iDefaultReturnVal).First();

            return iDefaultReturnVal;
        }
	}
}
