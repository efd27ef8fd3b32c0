using System;
using System.Data;
using System.Diagnostics;

using System.ComponentModel;
using System.Windows.Forms;

using IBM.Data.Informix;
using Calranex.Utility;

using System.Runtime.InteropServices;

using Microsoft.VisualBasic;




namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    public partial class Users : IDisposable
    {
        /// <summary>
        /// Copies one SMS device row from CUC_NotificationDeviceSms onto the target user and
        /// returns the target device's ObjectID. It returns an empty string when the row cannot be
        /// read or found, when it has no RecipientAddress, or when a new device would have no
        /// mapped SMPP provider.
        /// </summary>
        private string RestoreNotificationDevice_Sms_Cxn(string pMdbNotificationDeviceObjectId, string pCxnUserObjectId)
        {
            Logger.LogMethodEntry("RestoreNotificationDevice_Sms_Cxn", this);

            // Parameters added below attach to whichever command was last started on this shared
            // object, which is why the create and modify branches share one block of
            // AddCommandParam calls.
            ConnectionAdoNetDatabaseFunctions DestDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            DbFetchResult FetchResult;
            string SQLStmt;
            DataTable DtbDevice;

            SQLStmt = "SELECT * FROM CUC_NotificationDeviceSms WHERE ObjectID=?";
            // The backup is queried by the device's ObjectID; a failed read is logged and returns
            // empty, so the caller gets no device.
            FetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(SQLStmt, out DtbDevice, false, pMdbNotificationDeviceObjectId);
            if (!FetchResult.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) fetching device data in RestoreNotificationDevice_Sms_Cxn:" + FetchResult.ToString(), true, true);
                return "";
            }
            // Exactly one row is required: an unknown ObjectID (zero rows) and more than one row
            // both count as not found.
            if (DtbDevice == null || DtbDevice.Rows.Count != 1)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) could not find notification device in MDB backup on RestoreNotificationDevice_Sms_Cxn using ObjectID=" + pMdbNotificationDeviceObjectId, true, true);
                return "";
            }

            // Every value sent to the target below is read from this single row, converted with
            // ToString.
            DataRow DeviceRow = DtbDevice.Rows[0];

            // an sms device without a recipient address is incomplete - skip it.
            if (DeviceRow["RecipientAddress"].ToString().Length == 0)
            {
                Logger.Log("(information) sms based notification device had an empty RecipientAddress field - skipping", true, true);
                return "";
            }


            // Now lets see if we have a notification device with the same settings on the new server already (e.g. had been created with this same tool due a re-run)

            SQLStmt = "SELECT ObjectID FROM vw_NotificationDeviceSms WHERE SubscriberObjectID=? AND DeviceName=? AND DisplayName=?";

            // An empty result means no such device exists on the target yet and one is created;
            // otherwise the found ObjectID is modified in place, which keeps a repeated run from
            // adding a second device.
            string CxnNotificationDeviceDuplicateCheck = DestDb.GetSingleValueFromQuery(SQLStmt, true, "", pCxnUserObjectId, DeviceRow["DeviceName"].ToString(), DeviceRow["DisplayName"].ToString());

            if (string.IsNullOrEmpty(CxnNotificationDeviceDuplicateCheck))
            {
                string CxnSmppProviderId;
                // A new SMS device needs an SMPP provider, so the backup's provider ObjectID is
                // mapped to its target counterpart. A failed or empty mapping returns before any
                // command is started. The modify branch passes no provider, so an existing device
                // keeps the one it has.
                if (!DirectoryBackupDatabaseFunctions.GetNewObjectId(DeviceRow["SMPPProviderObjectId"].ToString(), UnityObjectType.SmppProvider, out CxnSmppProviderId) ||
                     string.IsNullOrEmpty(CxnSmppProviderId))
                {
                    Logger.Log("(error) no SMPP Provider found mapped for new SMS notification device - skipping creation", true, true);
                    return "";
                }

                Logger.Log("        Creating new SMS device", true, true);
                // The create procedure takes the owning subscriber and the provider, while the
                // modify branch identifies the device by pObjectID instead.
                DestDb.StartNewCommand("csp_NotificationDeviceSmsCreate");
                DestDb.AddCommandParam("pSubscriberObjectID", IfxType.Char, pCxnUserObjectId, false, true);
                DestDb.AddCommandParam("pSMPPProviderObjectID", IfxType.Char, CxnSmppProviderId, false, true);

            }
            else
            {
                Logger.Log("        Updating existing SMS device", true);
                DestDb.StartNewCommand("csp_NotificationDeviceSmsModify");
                DestDb.AddCommandParam("pObjectID", IfxType.Char, CxnNotificationDeviceDuplicateCheck, false, true);
            }

            // The backed-up Active value is copied only when the backup's revision is 39 or
            // higher; for older backups the device is always set active.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 39)
            {
                DestDb.AddCommandParam("pActive", IfxType.Boolean, DeviceRow["Active"].ToString(), false, true);
            }
            else
            {
                DestDb.AddCommandParam("pActive", IfxType.Boolean, true);
            }
            DestDb.AddCommandParam("pDeviceName", IfxType.VarChar, DeviceRow["DeviceName"].ToString(), false, true);
            // Only DisplayName is passed through QuerySafe; the other text fields are sent as
            // stored in the backup.
            DestDb.AddCommandParam("pDisplayName", IfxType.VarChar, DeviceRow["DisplayName"].ToString().QuerySafe(), false, true);
            DestDb.AddCommandParam("pMaxBody", IfxType.Integer, DeviceRow["MaxBody"].ToString(), false, true);
            DestDb.AddCommandParam("pMaxSubject", IfxType.Integer, DeviceRow["MaxSubject"].ToString(), false, true);
            DestDb.AddCommandParam("pRecipientAddress", IfxType.VarChar, DeviceRow["RecipientAddress"].ToString(), false, true);
            DestDb.AddCommandParam("pSendCallerID", IfxType.Boolean, DeviceRow["SendCallerID"].ToString(), false, true);
            DestDb.AddCommandParam("pSendCount", IfxType.Boolean, DeviceRow["SendCount"].ToString(), false, true);
            DestDb.AddCommandParam("pSenderAddress", IfxType.VarChar, DeviceRow["SenderAddress"].ToString(), false, true);
            DestDb.AddCommandParam("pStaticText", IfxType.LVarChar, DeviceRow["StaticText"].ToString(), false, true);

            // The same emptiness test chooses how to execute. A create writes the new ObjectID
            // through the out parameter into this variable, while a modify keeps the ObjectID
            // found by the lookup.
            if (string.IsNullOrEmpty(CxnNotificationDeviceDuplicateCheck))
            {
                FetchResult = DestDb.ExecuteProc(out CxnNotificationDeviceDuplicateCheck);
            }
            else
            {
                FetchResult = DestDb.ExecuteProc();
            }

            // A failed procedure is logged, and the method still returns the variable's current
            // value; on the modify path that is the existing device's ObjectID.
            if (!FetchResult.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) executing proc in RestoreNotificationDevice_Sms_Cxn:" + FetchResult.ToString(), true, true);
            }

            return CxnNotificationDeviceDuplicateCheck;
        }

        /// <summary>
        /// Restores one HTML device row from CUC_NotificationDeviceHtml the same way as the SMS
        /// restore. It requires a non-empty SMTPAddress and a notification template mapped to the
        /// target, and needs no SMPP provider. It returns the target device's ObjectID, or an empty
        /// string when any check fails.
        /// </summary>
        private string RestoreNotificationDevice_Html_Cxn(string pMdbNotificationDeviceObjectId, string pCxnUserObjectId)
        {
            Logger.LogMethodEntry("RestoreNotificationDevice_Html_Cxn", this);

            ConnectionAdoNetDatabaseFunctions DestDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            DbFetchResult FetchResult;
            string SQLStmt;
            DataTable DtbDevice;

            SQLStmt = "SELECT * FROM CUC_NotificationDeviceHtml WHERE ObjectID=?";
            FetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(SQLStmt, out DtbDevice, false, pMdbNotificationDeviceObjectId);
            if (!FetchResult.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) fetching device data in RestoreNotificationDevice_Html_Cxn:" + FetchResult.ToString(), true, true);
                return "";
            }
            if (DtbDevice == null || DtbDevice.Rows.Count != 1)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) could not find notification device in MDB backup on RestoreNotificationDevice_Html_Cxn using ObjectID=" + pMdbNotificationDeviceObjectId, true, true);
                return "";
            }

            DataRow DeviceRow = DtbDevice.Rows[0];

            // A device without an SMTP address is logged as information rather than as an error
            // and produces no device.
            if (DeviceRow["SMTPAddress"].ToString().Length == 0)
            {
                Logger.Log("(information) HTML based notification device had an empty smtpAddress field - skipping", true, true);
                return "";
            }

            // get mapping to the new objectId of the notification template this one pointed to

            string CxnNotificationTemplateId;
            // The template mapping is checked before the duplicate lookup, so a device whose
            // template has no mapping is neither created nor updated. Only a failed mapping call
            // stops here; unlike the SMS provider check, the mapped ID is not tested for
            // emptiness.
            if (!DirectoryBackupDatabaseFunctions.GetNewObjectId(DeviceRow["notificationTemplateId"].ToString(), UnityObjectType.NotificationTemplate, out CxnNotificationTemplateId))
            {
                Logger.Log("(warning) Html based notification device did not have a mapping to a valid local template - skipping", true, true);
                return "";
            }



            // Now lets see if we have a notification device with the same settings on the new server already (e.g. had been created with this same tool due a re-run)

            SQLStmt = "SELECT ObjectID FROM vw_NotificationDeviceHtml WHERE SubscriberObjectID=? AND DeviceName=? AND DisplayName=?";

            // The lookup keys on subscriber, DeviceName and DisplayName, so a device restored by
            // an earlier run is found and modified instead of duplicated.
            string CxnNotificationDeviceDuplicateCheck = DestDb.GetSingleValueFromQuery(SQLStmt, true, "", pCxnUserObjectId, DeviceRow["DeviceName"].ToString(), DeviceRow["DisplayName"].ToString());

            // Create passes the owning subscriber and modify passes the found ObjectID. Both send
            // the mapped template ID below, so a re-run also re-points an existing device at the
            // mapped template.
            if (string.IsNullOrEmpty(CxnNotificationDeviceDuplicateCheck))
            {
                Logger.Log("        Creating new HTML device", true, true);
                DestDb.StartNewCommand("csp_NotificationDeviceHtmlCreate");
                DestDb.AddCommandParam("pSubscriberObjectID", IfxType.Char, pCxnUserObjectId, false, true);
            }
            else
            {
                Logger.Log("        Updating existing HTML device", true);
                DestDb.StartNewCommand("csp_NotificationDeviceHtmlModify");
                DestDb.AddCommandParam("pObjectID", IfxType.Char, CxnNotificationDeviceDuplicateCheck, false, true);
            }

            // As in the SMS restore, Active is copied only from backups of revision 39 or higher,
            // and older backups produce an active device.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 39)
            {
                DestDb.AddCommandParam("pActive", IfxType.Boolean, DeviceRow["Active"].ToString(), false, true);
            }
            else
            {
                DestDb.AddCommandParam("pActive", IfxType.Boolean, true);
            }
            DestDb.AddCommandParam("pDeviceName", IfxType.VarChar, DeviceRow["DeviceName"].ToString(), false, true);
            DestDb.AddCommandParam("pDisplayName", IfxType.VarChar, DeviceRow["DisplayName"].ToString().QuerySafe(), false, true);
            DestDb.AddCommandParam("pSMTPAddress", IfxType.LVarChar, DeviceRow["SMTPAddress"].ToString(), false, true);
            DestDb.AddCommandParam("pcallbackNumber", IfxType.VarChar, DeviceRow["callbackNumber"].ToString(), false, true);
            DestDb.AddCommandParam("pDisableMobileNumberFromPca", IfxType.Boolean, DeviceRow["disableMobileNumberFromPca"].ToString(), false, true);
            DestDb.AddCommandParam("pDisableTemplateSelectionFromPca", IfxType.Boolean, DeviceRow["disableTemplateSelectionFromPca"].ToString(), false, true);
            DestDb.AddCommandParam("pNotificationTemplateId", IfxType.Char, CxnNotificationTemplateId, false, true);

            // A create returns the new ObjectID through the out parameter; a modify leaves the
            // ObjectID found earlier in place.
            if (string.IsNullOrEmpty(CxnNotificationDeviceDuplicateCheck))
            {
                FetchResult = DestDb.ExecuteProc(out CxnNotificationDeviceDuplicateCheck);
            }
            else
            {
                FetchResult = DestDb.ExecuteProc();
            }

            // A procedure failure is only logged, so the return value is not a reliable success
            // signal on the modify path.
            if (!FetchResult.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) executing proc in RestoreNotificationDevice_Html_Cxn:" + FetchResult.ToString(), true, true);
            }

            return CxnNotificationDeviceDuplicateCheck;
        }



        /// <summary>
        /// Creates a duplicate CUC ScheduleSet+Schedule+ScheduleDetail on the target Cxn server, based off the given schedule in the backup.  
        /// </summary>
        /// <param name="pMdbScheduleSetObjectId">ObjectId of the ScheduleSet to duplicate (from the backup db)</param>
        /// <param name="pCxnUserObjectId">ObjectID on the target server for the user to whom this data belongs</param>
        /// <returns>the ScheduleSet objectId to use on the target server, or empty string upon any error</returns>
        private string CreateNotificationSchedule_Cxn(string pMdbScheduleSetObjectId, string pCxnUserObjectId)
        {
            Logger.LogMethodEntry("CreateNotificationSchedule_Cxn", this);

            // first get the scheduleObjectId from the backup by joining on the (hopefully unique) DisplayName

            string SqlStatement = "SELECT CUC_Schedules.ObjectID FROM CUC_Schedules INNER JOIN CUC_ScheduleSets ON CUC_Schedules.DisplayName=CUC_ScheduleSets.DisplayName WHERE CUC_ScheduleSets.ObjectID=?";
            // Only the two tenant-mode restore types count as tenant backups; the flag is passed
            // through to the backup query and also chooses the fallback below.
            bool IsTenantBackup = GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem;
            // Schedules and schedule sets in the backup are linked here only by equal DisplayName,
            // so the single value returned by the join is used as the schedule's ObjectID.
            string MdbScheduleObjectId = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(SqlStatement, IsTenantBackup, "", pMdbScheduleSetObjectId);

            // When no schedule matches, a tenant restore falls back to the target's undeletable
            // 'All Hours' schedule set and returns that ObjectID directly. No copy is made and no
            // details are refreshed in that case; any other restore mode fails with an empty
            // string.
            if (string.IsNullOrEmpty(MdbScheduleObjectId))
            {
                if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem)
                {
                    Logger.Log("(info) unable to find scheduleSet mapping for 'All Hour' schedule associated with notification device in backed up file as you are migrating data from a tenant system. In this case COBRAS will use 'All Hour' schedule homed on target Connection server for restoring notification devices.", true, true);
                    SqlStatement = "SELECT ObjectId FROM vw_ScheduleSet where DisplayName='All Hours' AND Undeletable='1'";
                    return GlobalItems.CurrentConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(SqlStatement, true, "");
                }
                Logger.Log("(error) unable to find scheduleSet in CreateNotifiationSchedule_Cxn in Users.cs", true, true);
                return "";
            }

            // Now get the values from CUC_Schedules

            SqlStatement = "SELECT * FROM CUC_Schedules WHERE ObjectID=?";
            // The whole schedule row is read. A failed read or zero rows ends the method with an
            // empty string before anything is written to the target.
            DbFetchResult FetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(SqlStatement, out DataTable MdbDtbSchedule, false, MdbScheduleObjectId);
            if (!FetchResult.Successful || MdbDtbSchedule.Rows.Count == 0)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) fetching schedule data in CreateNotificationSchedule_Cxn on users.cs:" + FetchResult.ToString(), true, true);
                return "";
            }

            // lets create a new ScheduleSet if we didn't already create one for this ScheduleObjectId - we are being asked over and over here for each notification device/rule which
            // priviously was a call handler rule

            ConnectionAdoNetDatabaseFunctions CxnDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            // The schedule's DisplayName becomes the name of both the new Schedule and the new
            // ScheduleSet, and the lookup by name on later calls depends on that.
            DataRow MdbScheduleRow = MdbDtbSchedule.Rows[0];
            string NewSchedulesAndScheduleSetName = MdbScheduleRow["DisplayName"].ToString();

            // The method is called once for each device or rule that uses the schedule, so this
            // lookup stops repeated calls from creating duplicate sets for the same user.
            SqlStatement = "SELECT ObjectID " +
                                        " FROM vw_ScheduleSet WHERE " +
                                         "Owner_SubscriberObjectID=? AND " +
                                        "fn_tolower(DisplayName)=?";
            // The comparison ignores case: a backup name 'Weekday Hours' is lowered to 'weekday
            // hours' and matches a target set this user owns named 'WEEKDAY HOURS'.
            string NewScheduleSetObjectId = CxnDb.GetSingleValueFromQuery(SqlStatement, true, "", pCxnUserObjectId, NewSchedulesAndScheduleSetName.ToLower().QuerySafe());
            // An existing set is reused and its details are replaced from the backup. Passing true
            // tells UpdateSelectedCucSchedule that MdbScheduleObjectId is already a CUC_Schedules
            // ID, so it skips its own join.
            if (NewScheduleSetObjectId.Length > 0)
            {
                // this ScheduleSet already exists - lets just ensure its underlying cuc_schedules matches the backup data
                UpdateSelectedCucSchedule(NewScheduleSetObjectId, MdbScheduleObjectId, true);
                return NewScheduleSetObjectId;
            }

            // The Schedule is created first because the ScheduleSet create and the member map need
            // the IDs returned by earlier steps.
            CxnDb.StartNewCommand("csp_schedulecreate");
            CxnDb.AddCommandParam("pOwner_SubscriberObjectID", IfxType.Char, pCxnUserObjectId, false, true);
            CxnDb.AddCommandParam("pDisplayName", IfxType.VarChar, NewSchedulesAndScheduleSetName.QuerySafe(), false, true);
            // Start and end dates, and the holiday flag, are sent as the string form of the backup
            // row's values.
            CxnDb.AddCommandParam("pEndDate", IfxType.DateTime, MdbScheduleRow["EndDate"].ToString(), false, true);
            CxnDb.AddCommandParam("pIsHoliday", IfxType.Boolean, MdbScheduleRow["Isholiday"].ToString(), false, true);
            CxnDb.AddCommandParam("pStartDate", IfxType.DateTime, MdbScheduleRow["StartDate"].ToString(), false, true);
            // The tenant ID is attached only when restoring into a tenant system and the target
            // passes the version check shown; the same condition guards the ScheduleSet call
            // below.
            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) && GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2))
            {
                CxnDb.AddCommandParam("pTenantObjectId", IfxType.Char, GlobalItems.CurrentTenantObjectId, false, true);
            }

            string NewSchedulesObjectId;
            // A failed call and a call that returns no ObjectID are handled alike, and both return
            // an empty string.
            FetchResult = CxnDb.ExecuteProc(out NewSchedulesObjectId);
            if (!FetchResult.Successful)
            {
                Logger.Log("(error) csp_ScheduleCreate failed to execute in CreateNotificationSchedule_Cxn on Users.cs:" + FetchResult.ToString(), true, true);
                return "";
            }
            if (string.IsNullOrEmpty(NewSchedulesObjectId))
            {
                Logger.Log("(error) csp_ScheduleCreate failed to add new schedule in CreateNotificationSchedule_Cxn on Users.cs", true, true);
                return "";
            }

            // The ScheduleSet gets the same owner and name as the Schedule, so a later lookup by
            // name finds this set.
            CxnDb.StartNewCommand("csp_schedulesetcreate");
            CxnDb.AddCommandParam("pOwner_SubscriberObjectID", IfxType.Char, pCxnUserObjectId, false, true);
            CxnDb.AddCommandParam("pDisplayName", IfxType.VarChar, NewSchedulesAndScheduleSetName.QuerySafe(), false, true);
            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) && GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2))
            {
                CxnDb.AddCommandParam("pTenantObjectId", IfxType.Char, GlobalItems.CurrentTenantObjectId, false, true);
            }

            // The new set's ID replaces the empty result left in NewScheduleSetObjectId by the
            // name lookup above.
            FetchResult = CxnDb.ExecuteProc(out NewScheduleSetObjectId);
            if (!FetchResult.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) csp_ScheduleSetCreate failed to execute in CreateNotificationSchedule_Cxn on Users.cs:" + FetchResult.ToString(), true, true);
                return "";
            }
            if (string.IsNullOrEmpty(NewScheduleSetObjectId))
            {
                Logger.Log("(error) csp_ScheduleSetCreate failed to add new schedule set in CreateNotificationSchedule_Cxn on Users.cs", true, true);
                return "";
            }

            // Links the new Schedule into the new ScheduleSet; on later calls
            // UpdateSelectedCucSchedule finds a set's schedule through this member map.
            CxnDb.StartNewCommand("csp_ScheduleSetMemberMapCreate");
            CxnDb.AddCommandParam("pScheduleObjectID", IfxType.Char, NewSchedulesObjectId, false, true);
            CxnDb.AddCommandParam("pScheduleSetObjectID", IfxType.Char, NewScheduleSetObjectId, false, true);
            FetchResult = CxnDb.ExecuteProc();
            if (!FetchResult.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) csp_ScheduleSetMemberMapCreate failed to execute in CreateNotificationSchedule_Cxn on Users.cs:" + FetchResult.ToString(), true, true);
                return "";
            }


            // copy details
            AddScheduleDetailsToSchedule(MdbScheduleObjectId, NewSchedulesObjectId);


            // AddScheduleDetailsToSchedule reports no result, so the set's ID is returned even if
            // some detail rows were not created.
            return NewScheduleSetObjectId;
        }

        /// <summary>
        /// Copies every CUC_ScheduleDetail row of a backed-up schedule onto a target schedule, with
        /// one create call per row. A failed read, or a schedule with no detail rows, is logged and
        /// leaves the target schedule without new details.
        /// </summary>
        private void AddScheduleDetailsToSchedule(string pMdbScheduleObjectId, string pCxnScheduleObjectId)
        {
            Logger.LogMethodEntry("AddScheduleDetailsToSchedule", this);

            DbFetchResult FetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM CUC_ScheduleDetail WHERE ScheduleObjectID=?", out DataTable DtbScheduleDetail, false, pMdbScheduleObjectId);
            // A failed fetch, a null table and an empty table are all handled the same way: one
            // log line and an early return.
            if (!FetchResult.Successful || DtbScheduleDetail == null || DtbScheduleDetail.Rows.Count == 0)
            {
                Logger.Log(string.Format("        No schedule detail rows found for schedule by ObjectID={0} in CreateNotificationSchedule_Cxn on Users.cs:{1}", pMdbScheduleObjectId, FetchResult.ToString()), true, true);
                return;
            }

            ConnectionAdoNetDatabaseFunctions CxnDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            // Each row's dates, times, subject and seven weekday flags are sent as stored in the
            // backup, and only Subject goes through QuerySafe.
            foreach (DataRow MdbSchedDetailRow in DtbScheduleDetail.Rows)
            {
                Logger.Log("        Adding schedule detail, subject=" + MdbSchedDetailRow["Subject"], true);
                CxnDb.StartNewCommand("csp_ScheduleDetailCreate");
                CxnDb.AddCommandParam("pEndDate", IfxType.DateTime, MdbSchedDetailRow["EndDate"].ToString(), false, true);
                CxnDb.AddCommandParam("pEndTime", IfxType.Integer, MdbSchedDetailRow["EndTime"].ToString(), false, true);
                CxnDb.AddCommandParam("pStartDate", IfxType.DateTime, MdbSchedDetailRow["StartDate"].ToString(), false, true);
                CxnDb.AddCommandParam("pStartTime", IfxType.Integer, MdbSchedDetailRow["StartTime"].ToString(), false, true);
                CxnDb.AddCommandParam("pScheduleObjectID", IfxType.Char, pCxnScheduleObjectId, false, true);
                CxnDb.AddCommandParam("pSubject", IfxType.LVarChar, MdbSchedDetailRow["Subject"].ToString().QuerySafe(), false, true);
                CxnDb.AddCommandParam("pIsActiveFriday", IfxType.Boolean, MdbSchedDetailRow["IsActiveFriday"].ToString(), false, true);
                CxnDb.AddCommandParam("pIsActiveSaturday", IfxType.Boolean, MdbSchedDetailRow["IsActiveSaturday"].ToString(), false, true);
                CxnDb.AddCommandParam("pIsActiveSunday", IfxType.Boolean, MdbSchedDetailRow["IsActiveSunday"].ToString(), false, true);
                CxnDb.AddCommandParam("pIsActiveMonday", IfxType.Boolean, MdbSchedDetailRow["IsActiveMonday"].ToString(), false, true);
                CxnDb.AddCommandParam("pIsActiveTuesday", IfxType.Boolean, MdbSchedDetailRow["IsActiveTuesday"].ToString(), false, true);
                CxnDb.AddCommandParam("pIsActiveWednesday", IfxType.Boolean, MdbSchedDetailRow["IsActiveWednesday"].ToString(), false, true);
                CxnDb.AddCommandParam("pIsActiveThursday", IfxType.Boolean, MdbSchedDetailRow["IsActiveThursday"].ToString(), false, true);

                string NewScheduleDetailObjectId;
                FetchResult = CxnDb.ExecuteProc(out NewScheduleDetailObjectId);
                // A failed create is logged and the loop goes on, so the other detail rows are
                // still copied.
                if (!FetchResult.Successful)
                {
                    if (Debugger.IsAttached) { Debugger.Break(); }
                    Logger.Log("(error) stored proc to create schedule detail failed to execute in CreateNotificationSchedule_Cxn on Users.cs:" + FetchResult.ToString(), true, true);
                    // but we needn't break out of the loop here even though it didn't work
                }
            }
        }

        /// <summary>
        /// For an existing CUC Schedule cuc_schedule and schedule object ids, this will delete all attached cuc_scheduleDetail rows 
        /// and create new ones to match the values on the backed up server
        /// </summary>
        /// <param name="pCxnScheduleSetObjectId">ObjectId to the local server ScheduleSet</param>
        /// <param name="pMdbScheduleObjectId">Object id to the backed up schedule from which to copy-down the schedule details</param>
        /// <param name="pNotificationSchedule">True if the pMdbScheduleObjectId is already the actual cuc_schedules objectId</param>
        private void UpdateSelectedCucSchedule(string pCxnScheduleSetObjectId, string pMdbScheduleObjectId, bool pNotificationSchedule = false)
        {
            // Two callers reach this method: CreateNotificationSchedule_Cxn passes a CUC_Schedules
            // ID with pNotificationSchedule set, and other callers pass a Schedules ID that must
            // be resolved first.
            Logger.LogMethodEntry("UpdateSelectedCucSchedule", this);

            string Sql, MdbCucScheduleObjectId, CxnScheduleObjectId;

            // Get the schedule object id from the MDB via cuc table since we are dealing with the Unity schedules not the CallHandler_Schedules
            if (pNotificationSchedule)
            {
                MdbCucScheduleObjectId = pMdbScheduleObjectId;
            }
            else
            {
                // A Schedules ID is resolved to CUC_Schedules by equal DisplayName. If nothing
                // matches, the method stops before anything on the target is touched.
                Sql = "SELECT CUC_Schedules.ObjectID FROM CUC_Schedules INNER JOIN Schedules ON CUC_Schedules.DisplayName=Schedules.DisplayName WHERE Schedules.OBjectID=?";
                MdbCucScheduleObjectId = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(Sql, false, "", pMdbScheduleObjectId);
                if (String.IsNullOrEmpty(MdbCucScheduleObjectId))
                {
                    Logger.Log("(error) no row found in CUC_Schedules inner joined with Schedules on Schedules.ObjectID=" + pMdbScheduleObjectId, true, true);
                    return;
                }
            }

            ConnectionAdoNetDatabaseFunctions CxnDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            // The target set's schedule is found through its member map, taking only entries with
            // exclude=0; if there is no such entry, an error is logged and nothing is changed.
            Sql = "SELECT ScheduleObjectID FROM vw_ScheduleSetMemberMap WHERE exclude=0 AND ScheduleSetObjectId=?";
            CxnScheduleObjectId = CxnDb.GetSingleValueFromQuery(Sql, false, "", pCxnScheduleSetObjectId);
            if (string.IsNullOrEmpty(CxnScheduleObjectId))
            {
                Logger.Log("(error) could not find scheduleset map to schedule in UpdateSelectedCucSchedule using ScheduleObjectId=" + pCxnScheduleSetObjectId, true, true);
                return;
            }

            Sql = "SELECT ObjectId FROM vw_ScheduleDetail WHERE ScheduleObjectID=?";
            // Lists the target schedule's current details. If this read fails, the method returns
            // without deleting or copying, so the old details stay.
            DbFetchResult FetchResult = CxnDb.FillDataTableBlocking(Sql, out DataTable Dtb, false, CxnScheduleObjectId);
            if (!FetchResult.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) fetching schedule details in UpdateSelectedCucSchedule:" + FetchResult.ToString(), true, true);
                return;
            }
            else if (Dtb == null || Dtb.Rows.Count == 0)
            {
                // A schedule with no existing details is not an error: nothing is deleted and the
                // copy below still runs.
                Logger.Log("(information) no schedule detail rows found in UpdateSelectedCucSchedule for schedule by ObjectID=" + MdbCucScheduleObjectId, true);
            }
            else
            {
                // delete any existing schedule details
                foreach (DataRow Drw in Dtb.Rows)
                {
                    // Each existing detail is deleted with a separate call. A failed delete is
                    // only a warning and the rest still run, so that row remains next to the
                    // copies added afterward.
                    CxnDb.StartNewCommand("csp_scheduledetaildelete");
                    CxnDb.AddCommandParam("pObjectID", IfxType.Char, Drw[0].ToString(), false, true);
                    FetchResult = CxnDb.ExecuteProc();
                    if (!FetchResult.Successful)
                    {
                        Logger.Log("(warning) failure removing schedule entry in UpdateSelectedCucSchedule:" + FetchResult.ToString(), true, true);
                    }
                }
            }

            // copy down any schedule details from the server
            AddScheduleDetailsToSchedule(MdbCucScheduleObjectId, CxnScheduleObjectId);
        }

        /// <summary>
        /// Restores the Unity notification devices of the given type for a user, each with its own schedule and notification rule,
        /// as Connection objects.
        /// </summary>
        /// <param name="pMdbUserObjectId">ObjectId of the user in the backup</param>
        /// <param name="pCxnUserObjectId">ObjectId of the user on the target server</param>
        /// <param name="pDeviceType">type of notification devices to restore</param>
        private void RestoreNotificationObjects_Unity(string pMdbUserObjectId, string pCxnUserObjectId, NotificationDeviceTypes pDeviceType)
        {
            // Each restored device is followed by its own schedule and rule, and a failure at any
            // of the three steps moves on to the next backup row.
            Logger.LogMethodEntry("RestoreNotificationObjects_Unity", this);

            string SqlStatement;
            // The switch maps each device type to its DeviceType value in the backup: Pager to 2,
            // Smtp to 4, Conversation to 1. Any other type logs an error and restores nothing.
            switch (pDeviceType)
            {
                case NotificationDeviceTypes.Pager:
                    SqlStatement = "SELECT * FROM NotificationDevices WHERE ParentObjectID=? AND DeviceType = 2";
                    break;
                case NotificationDeviceTypes.Smtp:
                    SqlStatement = "SELECT * FROM NotificationDevices WHERE ParentObjectID=? AND DeviceType = 4";
                    break;
                case NotificationDeviceTypes.Conversation:
                    SqlStatement = "SELECT * FROM NotificationDevices WHERE ParentObjectID=? AND DeviceType = 1";
                    break;
                default:
                    Logger.Log("(error) invalid device type passed to RestoreNotificationObjects_Unity:" + pDeviceType.ToString(), true, true);
                    return;
            }

            // Devices are selected by the backed-up user's ObjectID as ParentObjectID.
            DbFetchResult FetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(SqlStatement, out DataTable Dtb, false, pMdbUserObjectId);
            if (!FetchResult.Successful)
            {
                Logger.Log("(error) fetching data in RestoreNotificationObjects_Unity on Users.cs:" + FetchResult.ToString(), true, true);
                return;
            }
            // A user with no devices of this type is normal and is only logged.
            if (Dtb.Rows.Count == 0)
            {
                Logger.Log(string.Format("        No {0} notification devices for this user in the backup", pDeviceType), true);
                return;
            }
            Logger.Log(string.Format("        {0} based notification devices found in backup for user={1}", pDeviceType, Dtb.Rows.Count), true);
            foreach (DataRow Drw in Dtb.Rows)
            {
                // The shared CurrentSubObjectName is set to this device's alias before any restore
                // step runs for it.
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Notification device: " + Drw["Alias"];
                Logger.Log("        Restoring device:" + Drw["Alias"], true);
                // The Unity alias is converted to a Connection device name before the
                // type-specific restore, which receives it as a parameter.
                string CxnDeviceName = GetConnectionDeviceNameFromUnityDeviceAlias(Drw["Alias"].ToString());
                string NewDeviceGuid = "";
                // Only the three types accepted by the first switch reach this point, so one of
                // these calls sets NewDeviceGuid. An empty result skips the row.
                switch (pDeviceType)
                {
                    case NotificationDeviceTypes.Pager:
                        NewDeviceGuid = RestoreNotificationDevice_Pager_Unity(Drw, pCxnUserObjectId, CxnDeviceName);
                        break;
                    case NotificationDeviceTypes.Smtp:
                        NewDeviceGuid = RestoreNotificationDevice_Smtp_Unity(Drw, pCxnUserObjectId, CxnDeviceName);
                        break;
                    case NotificationDeviceTypes.Conversation:
                        NewDeviceGuid = RestoreNotificationDevice_Conversation_Unity(Drw, pCxnUserObjectId, CxnDeviceName);
                        break;
                }
                if (String.IsNullOrEmpty(NewDeviceGuid))
                {
                    Logger.Log("(error) unable to create device for notification rule in RestoreNotificationObjects_Unity on Users.cs", true, true);
                    continue;
                }

                // make a per-device-per-rule unique name
                string NotificationScheduleDisplayName = string.Format("Notification Schedule for {0}", NewDeviceGuid.Trim());
                // Each device gets its own schedule, named from its trimmed new ID: an ID ' 1a2b '
                // gives 'Notification Schedule for 1a2b'. The backed-up RuleSchedule field is
                // passed as the schedule's source.
                string NewCxnScheduleObjectId = CreateNotificationSchedule_Unity(NotificationScheduleDisplayName.QuerySafe(), Drw["RuleSchedule"].ToString(), pCxnUserObjectId);
                if (String.IsNullOrEmpty(NewCxnScheduleObjectId))
                {
                    Logger.Log("(error) unable to create schedule for notification device/rule in RestoreNotificationObjects_Unity on Users.cs", true, true);
                    continue;
                }

                // The rule ties together the user, the new schedule, the new device and the same
                // backup row. On failure the loop moves to the next row, and the device and
                // schedule already created for this row stay in place.
                if (!RestoreNotificationRule_Unity(pCxnUserObjectId, NewCxnScheduleObjectId, NewDeviceGuid, Drw))
                {
                    Logger.Log("(error) unable to create rule for notification device in RestoreNotificationObjects_Unity on Users.cs", true, true);
                    continue;
                }

                Logger.Log("            rule restored.", true);
            }
        }

        /// <summary>
        /// Maps a Unity device alias to a Connection device name, ignoring case: 'work phone'
        /// upper-cases to 'WORK PHONE' and returns 'Work Phone', while 'phone 2' returns 'Mobile
        /// Phone'. Several known aliases and every unknown one return 'Other', but only an unknown
        /// alias is logged as a warning.
        /// </summary>
        private string GetConnectionDeviceNameFromUnityDeviceAlias(string pDeviceAlias)
        {
            switch (pDeviceAlias.ToUpper())
            {
                case "HOME PHONE":
                    return "Home Phone";
                case "PAGER":
                    return "Pager";
                case "PAGER 2":
                    return "Other";
                case "PHONE 2":
                    return "Mobile Phone";
                case "PHONE 3":
                    return "Other";
                case "PHONE 4":
                    return "Other";
                case "PHONE 5":
                    return "Other";
                case "PHONE 6":
                    return "Other";
                case "SMS":
                    // SMS returns 'Other' like the unknown-alias case and also stops in an
                    // attached debugger, but it is not logged.
                    if (Debugger.IsAttached) { Debugger.Break(); }
                    return "Other";
                case "SPARE PHONE":
                    return "Spare Phone";
                case "TEXT FOR VMI":
                    return "Other";
                case "TEXT PAGER 1":
                    // TEXT PAGER 1 is the only alias mapped to 'SMTP'.
                    return "SMTP";
                case "TEXT PAGER 2":
                    return "Other";
                case "WORK PHONE":
                    return "Work Phone";
                default:
                    // Any alias not listed, including an empty string, reaches this default and is
                    // logged with its original casing.
                    if (Debugger.IsAttached) { Debugger.Break(); }
                    Logger.Log("(warning) unknown device alias passed to GetConnectionDeviceNameFromUnityDeviceAlias on Users.cs:" + pDeviceAlias, true, true);
                    return "Other";
            }
        }
    }
}
