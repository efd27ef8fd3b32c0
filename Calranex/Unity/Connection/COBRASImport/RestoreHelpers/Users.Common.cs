/*
 * Restores a backed-up user's notification setup onto the destination Connection server. For one
 * device type it reads the user's devices from the backup database, and for each one it creates a
 * schedule set, then the device, then the rule that ties them together, using the destination ids
 * the earlier steps return. Devices and rules are first looked up on the destination, so a match
 * is modified rather than duplicated. Each restored rule's destination id is written back to the
 * backup's CUC_NotifierRules.NewObjectId, which UpdateNotificaitonRuleFailureMaps_Cxn later reads
 * to point failovers at restored rules. A failure is logged and skips that item; it does not stop
 * the restore.
 */
using Calranex.Utility;
using IBM.Data.Informix;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    public partial class Users
    {
        #region Common Object Restore Methods

        /// <summary>
        /// Restores all devices of one type for a user: pMdbUserObjectId keys the backup rows and
        /// pCxnUserObjectId is the owner on the destination. Each device is handled on its own, so
        /// a failure at any step logs and moves on to the next device instead of ending the loop.
        /// </summary>
        private void RestoreNotificationObjects_Cxn(String pMdbUserObjectId, String pCxnUserObjectId, NotificationDeviceTypes pDeviceType)
        {
            Logger.LogMethodEntry("RestoreNotificationObjects_Cxn", this);
            string SQL;
            // Each supported type reads from its own backup table. An unlisted type logs and
            // returns before any query runs, which is why the per-device switch further down needs
            // no default.
            switch (pDeviceType)
            {
                case NotificationDeviceTypes.Pager:
                    SQL = "SELECT * FROM CUC_NotificationDevicePager WHERE SubscriberObjectID=?";
                    break;
                case NotificationDeviceTypes.Smtp:
                    SQL = "SELECT * FROM CUC_NotificationDeviceSMTP WHERE SubscriberObjectID=?";
                    break;
                case NotificationDeviceTypes.Html:
                    SQL = "SELECT * FROM CUC_NotificationDeviceHTML WHERE SubscriberObjectID=?";
                    break;
                case NotificationDeviceTypes.Conversation:
                    SQL = "SELECT * FROM CUC_NotificationDeviceConversation WHERE SubscriberObjectID=?";
                    break;
                case NotificationDeviceTypes.Sms:
                    SQL = "SELECT * FROM CUC_NotificationDeviceSMS WHERE SubscriberObjectID=?";
                    break;
                default:
                    Logger.Log("(error) invalid device type passed to RestoreNotificationObjects_Cxn:" + pDeviceType.ToString(),
                        true, true, false, false, false, false, false);
                    return;
            }
            DataTable dt;
            var dbfr = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(SQL, out dt, false, pMdbUserObjectId);
            if (!dbfr.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) fetching data in RestoreNotificationObjects_Cxn on Users.cs:" + dbfr.ToString(),
                    true, true, false, false, false, false, false);
                return;
            }
            // Having no rows is a normal outcome, not an error, so it is only logged and nothing
            // further happens.
            if (dt.Rows.Count == 0)
            {
                Logger.Log(String.Format("        No {0} notification devices for this user in the backup",
                    pDeviceType), true, true, false, false, false, false, false);
                return;
            }
            Logger.Log(String.Format("        {0} based notification devices found in backup for user={1}",
                pDeviceType, dt.Rows.Count), true, true, false, false, false, false, false);
            foreach (DataRow dr in dt.Rows)
            {
                // Sets the current sub-object name on the shared DirectoryBackupDatabaseFunctions
                // state before the nested lookups for this device.
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Notification device: " + dr["DisplayName"];
                Logger.Log("        Restoring device:" + dr["DisplayName"], true, false, false, false, false, false, false);
                SQL = "SELECT * FROM CUC_NotifierRules WHERE NotificationDeviceObjectID=?";
                DataTable dtRule;
                dbfr = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(SQL, out dtRule, true, dr["ObjectId"].ToString());
                // A device must have exactly one rule in the backup. A failed fetch, zero rules or
                // several rules all skip the device, because the rule supplies the schedule set
                // that the device is restored under.
                if (!dbfr.Successful || dtRule.Rows.Count != 1)
                {
                    if (Debugger.IsAttached) { Debugger.Break(); }
                    Logger.Log("(error) fetching rule data for device in RestoreNotificationObjects_Cxn on Users.cs"
                        + dbfr, true, true, false, false, false, false, false);
                    continue;
                }
                DataRow drRule = dtRule.Rows[0];

                //create schedule set
                var cxnScheduleSetObjectId = CreateNotificationSchedule_Cxn(drRule["ScheduleSetObjectID"].ToString(), pCxnUserObjectId);
                // An empty id means no schedule set was created. The device is then skipped
                // entirely, because the rule procedure needs a schedule set id to reference.
                if (String.IsNullOrEmpty(cxnScheduleSetObjectId))
                {
                    Logger.Log("(warning) unable to create schedule for notification device/rule in RestoreNotificationObjects_Cxn on Users.cs",
                        true, true, false, false, false, false, false);
                    continue;
                }

                //create the notification device
                string cxnNotificationDeviceObjectId = "";
                // Each type-specific restore returns the destination device id, or an empty string
                // when the backup row cannot be read, is not unique, or lacks a phone number or
                // SMTP address.
                switch (pDeviceType)
                {
                    case NotificationDeviceTypes.Pager:
                        cxnNotificationDeviceObjectId = RestoreNotificationDevice_Pager_Cxn(dr["ObjectId"].ToString(),
                            pCxnUserObjectId);
                        break;
                    case NotificationDeviceTypes.Smtp:
                        cxnNotificationDeviceObjectId = RestoreNotificationDevice_Smtp_Cxn(dr["ObjectId"].ToString(),
                            pCxnUserObjectId);
                        break;
                    case NotificationDeviceTypes.Html:
                        cxnNotificationDeviceObjectId = RestoreNotificationDevice_Html_Cxn(dr["ObjectId"].ToString(),
                            pCxnUserObjectId);
                        break;
                    case NotificationDeviceTypes.Conversation:
                        cxnNotificationDeviceObjectId = RestoreNotificationDevice_Conversation_Cxn(dr["ObjectId"].ToString(),
                            pCxnUserObjectId);
                        break;
                    case NotificationDeviceTypes.Sms:
                        cxnNotificationDeviceObjectId = RestoreNotificationDevice_Sms_Cxn(dr["ObjectId"].ToString(),
                            pCxnUserObjectId);
                        break;
                }
                // An empty id also covers devices skipped on purpose for a blank phone number or
                // address, so this warning does not always mean a database failure.
                if (String.IsNullOrEmpty(cxnNotificationDeviceObjectId))
                {
                    Logger.Log("(warning) unable to create device for notification rule in RestoreNotificationObjects_Cxn on Users.cs",
                        true, true, false, false, false, false, false);
                    continue;
                }

                //create the notification rule
                var retVal = RestoreNotificationRule_Cxn(dr["ObjectId"].ToString(), pCxnUserObjectId, cxnScheduleSetObjectId,
                    cxnNotificationDeviceObjectId, dr["DisplayName"].ToString());
                // retVal is the destination rule id. RestoreNotificationRule_Cxn is given the
                // backup device id rather than the rule row fetched above, and it looks the rule
                // up again itself.
                if (String.IsNullOrEmpty(retVal))
                {
                    if (Debugger.IsAttached) { Debugger.Break(); }
                    Logger.Log("(error) unable to create rule for notification device in RestoreNotificationObjects_Cxn on Users.cs"
                        , true, true, false, false, false, false, false);
                    continue;
                }
                Logger.Log("            rule restored.", true, false, false, false, false, false, false);
            }
        }

        /// <summary>
        /// Second pass that points each restored rule's failover at the restored copy of its target
        /// rule. It reads the NewObjectId values that RestoreNotificationRule_Cxn writes into the
        /// backup's CUC_NotifierRules, so both a rule and its target must already be restored for
        /// the link to be made. A rule whose target has no NewObjectId is skipped with an info
        /// message.
        /// </summary>
        private void UpdateNotificaitonRuleFailureMaps_Cxn(String pMdbUserObjectId)
        {
            Logger.LogMethodEntry("UpdateNotificaitonRuleFailureMaps_Cxn", this);
            DataTable dt;
            // The LEN(FailRuleObjectId) > 5 test keeps only rules whose failover column holds more
            // than five characters, so empty values and anything of five characters or fewer are
            // left out.
            var dbfr = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM CUC_NotifierRules " +
                "WHERE  LEN(FailRuleObjectId) >5 AND SubscriberObjectId=?", out dt, false, pMdbUserObjectId);
            
            // A failed query is treated the same as having no failover rules: the method logs and
            // returns without touching the destination.
            if (!dbfr.Successful || dt == null || dt.Rows.Count == 0)
            {
                Logger.Log("No failure mapping to be done for this user", true, true, false, false, false, false, false);
                return;
            }

            ConnectionAdoNetDatabaseFunctions fn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            //for each rule, set faileed id
            foreach (DataRow dr in dt.Rows)
            {
                //get the rule ID for the failed rule
                var failRuleID = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(
                    "SELECT NewObjectId FROM CUC_NotifierRules WHERE ObjectId = ?", true, "", dr["FailRuleObjectId"]);
                // failRuleID is the destination id of the failover target, read from the target's
                // own backup row. An empty value means that target was never restored or its
                // mapping was not saved.
                if (String.IsNullOrEmpty(failRuleID))
                {
                    Logger.Log("(info) could not resolve failover target for notification rule:" + dr["DisplayName"],
                        true, true, false, false, false, false, false);
                    continue;
                }

                // Changes only the failover field, and addresses the destination rule through this
                // row's own NewObjectId.
                fn.StartNewCommand("csp_NotificationRuleModify", true);
                fn.AddCommandParam("pObjectId", IfxType.Char, dr["NewObjectId"].ToString(), false, true);
                fn.AddCommandParam("pFailRuleObjectId", IfxType.Char, failRuleID, false, true);
                dbfr = fn.ExecuteProc();
                if (!dbfr.Successful)
                {
                    Logger.Log("(error) updating rule failover in UpdateNotificationRuleFailureMaps_Cxn:" + dbfr,
                        true, true, false, false, false, false, false);
                    continue;
                }
            }

            
        }

        /// <summary>
        /// Creates or updates the destination rule for one device and returns its destination
        /// object id. It returns an empty string when the backup rule cannot be read. Only the
        /// first backup rule row for the device is used.
        /// </summary>
        private string RestoreNotificationRule_Cxn(string pMdbNotificationDeviceObjectId, string pCxnUserObjectId, string pCxnScheduleSetObjectId,
            string pCxnNotificationDeviceObjectId, string pDeviceDisplayName)
        {
            Logger.LogMethodEntry("RestoreNotificationRule_Cxn", this);
            //get the rule we are replicating
            String SQL;
            DataTable dt;
            SQL = "SELECT * FROM CUC_NotifierRules WHERE NotificationDeviceObjectID=?";
            var dbfr = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(SQL, out dt, false, pMdbNotificationDeviceObjectId);
            if (!dbfr.Successful || dt == null || dt.Rows.Count == 0)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) fetching notifier rules from backup in RestoreNotificationRule_Cxn:" + dbfr.ToString(),
                    true, true, false, false, false, false, false);
                return "";
            }

            DataRow dr = dt.Rows[0];

            ConnectionAdoNetDatabaseFunctions fn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            //check to see if rule for this device already exists
            SQL = "SELECT ObjectID from vw_NotificationRule WHERE NotificationDeviceObjectID=?";
            var objId = fn.GetSingleValueFromQuery(SQL, true, "", pCxnNotificationDeviceObjectId);

            // Because it first looks for an existing rule on the destination device, a repeated
            // restore modifies that rule in place instead of creating a second one.
            if (String.IsNullOrEmpty(objId))
            {
                fn.StartNewCommand("csp_NotificationRuleCreate", true);
                Logger.Log("        Creating new notification rule", true, true, false, false, false, false, false);
            }
            else
            {
                fn.StartNewCommand("csp_NotificationRuleModify", true);
                fn.AddCommandParam("pObjectId", IfxType.Char, objId, false, true);
                Logger.Log("        Modifying existing notification rule:" + objId, true, false, false, false, false, false, false);
            }

            // These parameters follow StartNewCommand, so they attach to whichever procedure was
            // chosen, and create and modify receive the same field values.
            fn.AddCommandParam("pDisplayName", IfxType.VarChar, pDeviceDisplayName);
            fn.AddCommandParam("pInitialDelay", IfxType.Integer, dr["InitialDelay"].ToString());
            fn.AddCommandParam("pNotificationDeviceObjectID", IfxType.Char, pCxnNotificationDeviceObjectId);
            fn.AddCommandParam("pRepeatInterval", IfxType.Integer, dr["RepeatInterval"].ToString());
            fn.AddCommandParam("pScheduleSetObjectID", IfxType.Char, pCxnScheduleSetObjectId);
            fn.AddCommandParam("pSubscriberObjectID", IfxType.Char, pCxnUserObjectId);

            //unity 7 introducted event mask which replaces notificationEvents
            int eventMask = GetEventMaskFromEvent(dr["NotificationEvent"].ToString(), dr["EventMask"].ToString());
            // -1 is GetEventMaskFromEvent's signal that no mask could be derived, so the parameter
            // is left out rather than sent as -1.
            if (eventMask > -1)
            {
                fn.AddCommandParam("pEventMask", IfxType.Integer, eventMask);
            }

            // On create, the new id comes back through the pObjectId output parameter. On modify,
            // objId already holds the existing id.
            if (String.IsNullOrEmpty(objId)) { dbfr = fn.ExecuteProc(out objId, "pObjectId"); }
            else { dbfr = fn.ExecuteProc(); }

            if (!dbfr.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) Notification rule creation/modify proc failed to execute in RestoreNotificationRule_Cxn:" + dbfr.ToString(),
                    true, true, false, false, false, false, false);
            }
            else
            {
                // UpdateNotificaitonRuleFailureMaps_Cxn uses this saved destination id to resolve
                // failover targets. If the update fails, the rule itself is still restored, but no
                // other rule's failover can be resolved to it.
                SQL = "UPDATE CUC_NotifierRules SET NewObjectId=? WHERE ObjectId=?";
                if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery(SQL, objId, dr["ObjectID"]))
                {
                    Logger.Log("(error) updating newObjectID mapping for notification rule RestoreNotificationRule_Cxn on Users.cs",
                        true, true, false, false, false, false, false);
                }
            }
            return objId;
        }
        /// <summary>
        /// Returns the event mask to send for a rule, or -1 when none can be derived. In
        /// Connection-to-Connection hot mode, or when the backup is version 7 or later, a non-empty
        /// numeric pEventMask is returned unchanged. Otherwise, or when that value does not parse,
        /// the older NotificationEvent number is mapped to a single mask bit.
        /// </summary>
        int GetEventMaskFromEvent(String pNotificationEvent, string pEventMask)
        {
            int retVal = -1;
            //Connection 7 or greater to Connection 7 or greater, we can use evetn mask to restore.
            if ((GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection | 
                DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, true)) && !string.IsNullOrEmpty(pEventMask))
            {
                if (int.TryParse(pEventMask, out retVal))
                {
                    return retVal;
                }
            }

            //otherwise do the conversion
            int evt;
            // A NotificationEvent that is not a number cannot be mapped, so -1 is returned and the
            // caller sends no mask.
            if (!int.TryParse(pNotificationEvent, out evt))
            {
                Logger.Log("(error) parsing NotificationEvent value in GetEventMAskFromEvent on Users.cs:" +
                    pNotificationEvent,
                    true, true, false, false, false, false, false);
                return -1;
            }

            // Events are mapped in pairs to one bit: 0 gives 0, 1 and 3 give 4, 2 and 4 give 8,
            // and so on up to 14 and 16, which give 2. For example, an event of 11 matches the
            // 9/11 case and returns 64, while 17 or any negative value falls to the default and
            // returns -1.
            switch (evt)
            {
                case 0:
                    retVal = 0;
                    break;
                case 1:
                case 3:
                    retVal = 4;
                    break;
                case 2:
                case 4:
                    retVal = 8;
                    break;
                case 5:
                case 7:
                    retVal = 16;
                    break;
                case 6:
                case 8:
                    retVal = 32;
                    break;
                case 9:
                case 11:
                    retVal = 64;
                    break;
                case 10:
                case 12:
                    retVal = 128;
                    break;
                case 13:
                case 15:
                    retVal = 1;
                    break;
                case 14:
                case 16:
                    retVal = 2;
                    break;
                default:
                    Logger.Log("(warning) invalid value encountered in GetEventMaskFromEvent on User.cs:" + evt,
                        true, true, false, false, false, false, false);
                    retVal = -1;
                    break;

            }
            return retVal;
        }

        /// <summary>
        /// Restores one conversation device from the backup and returns its destination id. It
        /// returns an empty string when the row is missing, not unique or has no phone number. The
        /// destination device is matched on owner, DeviceName and DisplayName: a match is modified,
        /// and otherwise a new device is created for pCxnUserObjectId.
        /// </summary>
        private string RestoreNotificationDevice_Conversation_Cxn(String pMdbNotificationDeviceObjectId, String pCxnUserObjectId)
        {
            Logger.LogMethodEntry("RestoreNotificationDevice_Conversation_Cxn", this);
            ConnectionAdoNetDatabaseFunctions fn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            String SQL;

            //get the conversation device that we are replicating
            SQL = "SELECT * FROM CUC_NotificationDeviceConversation WHERE ObjectID=?";
            DataTable dtNDC;
            var dbfr = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(SQL, 
                out dtNDC, false, pMdbNotificationDeviceObjectId);
            if (!dbfr.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) fetching device data in RestoreNotificationDevice_Conversation_Cxn:" + dbfr.ToString(),
                    true, true, false, false, false, false, false);
                return "";
            }
            if (dtNDC == null || dtNDC.Rows.Count != 1)
            {
                Logger.Log("(error) could not find notification device in MDB backup on RestoreNotificationDevice_Conversation_Cxn using ObjectID=" +
                    pMdbNotificationDeviceObjectId, true, true, false, false, false, false, false);
                return "";
            }
            DataRow drPager = dtNDC.Rows[0];

            // Without a phone number the device is not restored, and the empty return makes the
            // caller skip its rule too.
            if (drPager["PhoneNumber"].ToString().Length == 0)
            {
                Logger.Log("(warning) phone based notification device had an empty phone number - skipping",
                    true, true, false, false, false, false, false);
                return "";
            }

            //check to see if we already have a device created with this name
            SQL = "SELECT ObjectID FROM vw_NotificationDeviceConversation WHERE SubscriberObjectID=? AND DeviceName=? AND DisplayName=?";
            String objId = fn.GetSingleValueFromQuery(SQL, true, "", pCxnUserObjectId, drPager["DeviceName"].ToString(), 
                drPager["DisplayName"].ToString());
            if (String.IsNullOrEmpty(objId))
            {
                Logger.Log("        Creating new conversation device", true, true, false, false, false, false, false);
                fn.StartNewCommand("csp_NotificationDeviceConversationCreate", true);
                fn.AddCommandParam("pSubscriberObjectID", IfxType.Char, pCxnUserObjectId);
            }
            else
            {
                Logger.Log("        Updating existing conversation device", true, false, false, false, false, false, false);
                fn.StartNewCommand("csp_NotificationDeviceConversationModify", true);
                fn.AddCommandParam("pObjectID", IfxType.Char, objId);
            }

            // Backups below database revision 39 are not read for an Active value, so their
            // devices are restored as active.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 39)
            {
                fn.AddCommandParam("pActive", IfxType.Boolean, drPager["Active"].ToString());
            }
            else
            {
                fn.AddCommandParam("pActive", IfxType.Boolean, true);
            }
            fn.AddCommandParam("pDeviceName", IfxType.VarChar, drPager["DeviceName"].ToString());
            fn.AddCommandParam("pDisplayName", IfxType.VarChar, drPager["DisplayName"].ToString().QuerySafe());
            fn.AddCommandParam("pMaxBody", IfxType.Integer, drPager["MaxBody"].ToString());
            fn.AddCommandParam("pMaxSubject", IfxType.Integer, drPager["MaxSubject"].ToString());
            fn.AddCommandParam("pAfterDialDigits", IfxType.VarChar, drPager["AFterDialDigits"].ToString());
            fn.AddCommandParam("pBusyRetryInterval", IfxType.Integer, drPager["BusyRetryInterval"].ToString());
            fn.AddCommandParam("pConversation", IfxType.VarChar, drPager["Conversation"].ToString());
            fn.AddCommandParam("pDetectTransferLoop", IfxType.Boolean, drPager["DetectTransferLoop"].ToString());
            fn.AddCommandParam("pDialDelay", IfxType.Integer, drPager["DialDelay"].ToString());
            fn.AddCommandParam("pPhoneNumber", IfxType.VarChar, drPager["PhoneNumber"].ToString());
            fn.AddCommandParam("pPromptForID", IfxType.Boolean, drPager["PromptForID"].ToString());
            fn.AddCommandParam("pRetriesOnBusy", IfxType.Integer, drPager["RetriesOnBusy"].ToString());
            fn.AddCommandParam("pRetriesonRNA", IfxType.Integer, drPager["RetriesOnRNA"].ToString());
            fn.AddCommandParam("pRingsToWait", IfxType.Integer, drPager["RingsToWait"].ToString());
            fn.AddCommandParam("pRNARetryInterval", IfxType.Integer, drPager["RNARetryInterval"].ToString());
            fn.AddCommandParam("pTransmitForcedAuthorizationCode", IfxType.Boolean, drPager["TransmitForcedAuthorizationCode"].ToString());
            fn.AddCommandParam("pWaitConnect", IfxType.Boolean, drPager["WaitConnect"].ToString());

            string MediaSwitchObjectId;
            // The backup's switch id is translated to the destination's switch id. When no mapping
            // exists, pMediaSwitchObjectID is left out of the call and the device is still
            // restored.
            if (DirectoryBackupDatabaseFunctions.GetNewObjectId(drPager["MediaSwitchObjectID"].ToString(),
                Calranex.Utility.UnityObjectType.Switch, out MediaSwitchObjectId, true))
            {
                fn.AddCommandParam("pMediaSwitchObjectID", IfxType.Char, MediaSwitchObjectId);
            }
            else { Logger.Log("(warning) could not resolve switch reference for this notification device - defaulting to the template switch reference",
                            true, true, false, false, false, false, false); 
            }

            // pNoRestrictionTableCheck is sent only to destinations that pass
            // IsConnectionVersionAtLeast(7, 0, 1, 18, 0).
            if (GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(7, 0, 1, 18, 0))
            {
                fn.AddCommandParam("pNoRestrictionTableCheck", IfxType.SmallInt, 1);
            }
            // For a new device, objId is filled from the procedure's output. For an existing
            // device, the id found by the lookup above is returned.
            if (String.IsNullOrEmpty(objId)) { dbfr = fn.ExecuteProc(out objId, ""); }
            else { dbfr = fn.ExecuteProc(); }
            if (!dbfr.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) executing proc in RestoreNotificationDevice_Conversation_Cxn:" + dbfr.ToString(),
                    true, true, false, false, false, false, false);
            }

            return objId;
        }



        #endregion
    }
}
