#region

using System;
using System.Data;
using System.Diagnostics;
using System.Linq;


using Calranex.Utility;

using IBM.Data.Informix;


#endregion

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    public partial class Users : IDisposable
    {
        


        #region private string RestoreNotificationDevice_Conversation_Unity(DataRow oMdbDeviceRow, string pCxnUserObjectId, string pCxnDeviceName)

        /// <summary>
        ///  This function is used to create or update a phone based notification device
        /// </summary>
        /// <param name="oMdbDeviceRow"></param>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pCxnDeviceName"></param>
        /// <returns></returns>


        private string RestoreNotificationDevice_Conversation_Unity(DataRow oMdbDeviceRow, string pCxnUserObjectId, string pCxnDeviceName)
        {
            Logger.LogMethodEntry("RestoreNotificationDevice_Conversation_Unity", this);

            ConnectionAdoNetDatabaseFunctions oDatabase = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            // An empty number returns "" without touching the database. Callers get "" for both a
            // skipped device and a failed lookup.
            if (oMdbDeviceRow["DevicePhoneNumber"].ToString().Length == 0)
            {
                Logger.Log("(warning) phone based notification device had an empty phone number - skipping");
                return "";
            }

            string strSelectCommandText;
            string strNotificationDeviceObjectId;

            // Search for the same device name and display name match first, we don't want to
            // restore the same notification device twice...

            if (pCxnDeviceName.Equals("Other", StringComparison.InvariantCultureIgnoreCase))
            {
                // For the device name "Other", we also need to add a where clause that matches
                // their notification display name...  For all other device names, we just want
                // to modifify an existing notification device by the same name.

                strSelectCommandText = "SELECT ObjectID FROM vw_NotificationDeviceConversation " +
                                       "WHERE SubscriberObjectID=? AND DeviceName='Other' AND " + 
                                       "fn_tolower(DisplayName)=?";

                // The display name is compared in lowercase on both sides, so the match ignores
                // case.
                strNotificationDeviceObjectId = oDatabase.GetSingleValueFromQuery(
                    strSelectCommandText, true, "", pCxnUserObjectId, 
                    oMdbDeviceRow["Alias"].ToString().ToLower());
            }
            else
            {
                // This is not one of the device others, we can just search for existing display
                // names that already have the same device name, and just use that.

                strSelectCommandText = "SELECT ObjectID FROM vw_NotificationDeviceConversation " +
                                       "WHERE SubscriberObjectID=? AND DeviceName=? AND " +
                                       "fn_tolower(DisplayName)=?";

                strNotificationDeviceObjectId = oDatabase.GetSingleValueFromQuery(
                    strSelectCommandText, true, "", pCxnUserObjectId, pCxnDeviceName,
                    oMdbDeviceRow["Alias"].ToString().ToLower());
            }

            // If we didn't find a match, then we don't have one so create a new device.
            
            if (string.IsNullOrEmpty(strNotificationDeviceObjectId))
            {
                Logger.Log("        Creating new phone device");

                // Create needs the owning user. Modify needs only the device ObjectId, so the rest
                // of the parameter list is the same for both paths.
                oDatabase.StartNewCommand("csp_NotificationDeviceConversationCreate");
                oDatabase.AddCommandParam("pSubscriberObjectID", IfxType.Char, pCxnUserObjectId);
            }
            else
            {
                Logger.Log("        Updating existing phone device", true, false);

                oDatabase.StartNewCommand("csp_NotificationDeviceConversationModify");
                oDatabase.AddCommandParam("pObjectID", IfxType.Char, strNotificationDeviceObjectId);
            }

            oDatabase.AddCommandParam("pActive", IfxType.Boolean, 
                oMdbDeviceRow["DeviceActive"].ToString());

            oDatabase.AddCommandParam("pAfterDialDigits", IfxType.VarChar,
                oMdbDeviceRow["DeviceAfterDialDigits"].ToString());
                
            // The retry interval is converted from the old property value to the new server's
            // value instead of being copied as is.
            oDatabase.AddCommandParam("pBusyRetryInterval", IfxType.Integer,
                DirectoryBackupDatabaseFunctions.GetConnectionValueFromUnityProperty("pBusyRetryInterval", 
                oMdbDeviceRow["DeviceBusyRetryInterval"].ToString()));

            oDatabase.AddCommandParam("pDeviceName", IfxType.VarChar, pCxnDeviceName);

            oDatabase.AddCommandParam("pDialDelay", IfxType.Integer,
                oMdbDeviceRow["DeviceDialDelay"].ToString());

            oDatabase.AddCommandParam("pDisplayName", IfxType.VarChar, 
                oMdbDeviceRow["Alias"].ToString());

            // The phone number is rewritten into the destination format before it is stored.
            oDatabase.AddCommandParam("pPhoneNumber", IfxType.VarChar, 
                ForcePhoneNumberToConnectionFormat(oMdbDeviceRow["devicePhoneNumber"].ToString()));

            oDatabase.AddCommandParam("pPromptForID", IfxType.Boolean, 
                oMdbDeviceRow["DevicePromptForID"].ToString());

            oDatabase.AddCommandParam("pRetriesOnBusy", IfxType.Integer,
                oMdbDeviceRow["DeviceRetriesOnBusy"].ToString());

            oDatabase.AddCommandParam("pRetriesonRNA", IfxType.Integer,
                oMdbDeviceRow["DeviceRetriesOnRNA"].ToString());

            oDatabase.AddCommandParam("pRingsToWait", IfxType.Integer,
                oMdbDeviceRow["DeviceRingsToWait"].ToString());

            oDatabase.AddCommandParam("pRNARetryInterval", IfxType.Integer, 
                DirectoryBackupDatabaseFunctions.GetConnectionValueFromUnityProperty("PRNARETRYINTERVAL", 
                oMdbDeviceRow["DeviceRNARetryInterval"].ToString()));

            oDatabase.AddCommandParam("pWaitConnect", IfxType.Boolean, 
                oMdbDeviceRow["DeviceWaitConnect"].ToString());

            // The switch object id has all of our switches marked as "Unknown Switch"
            // we therefore need to resolve it to the switch...

            string strNewSwitchObjectId;
            // The backup's switch id is mapped to the destination switch. When no mapping exists,
            // the parameter is left out and the procedure's template switch applies.
            if (DirectoryBackupDatabaseFunctions.GetNewObjectId(
                oMdbDeviceRow["SwitchID"].ToString(), UnityObjectType.Switch, out strNewSwitchObjectId))
            {
                oDatabase.AddCommandParam("pMediaSwitchObjectID", IfxType.Char, strNewSwitchObjectId);
            }
            else
            {
                Logger.Log("(warning) could not resolve switch reference for this " +
                    "notification device - defaulting to the template switch reference");
            }

            // For restore to 10.0 it runs a check that really shouldn't be done...
            if (GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(7, 0, 1, 18, 0))
            {
                oDatabase.AddCommandParam("pNoRestrictionTableCheck", IfxType.SmallInt, 1);
            }

            DbFetchResult oDbFetchResult;

            if (string.IsNullOrEmpty(strNotificationDeviceObjectId))
            {
                // Only the create path returns a new ObjectId. On modify, the id found by the
                // lookup is kept.
                oDbFetchResult = oDatabase.ExecuteProc(out strNotificationDeviceObjectId, "");
            }
            else
            {
                oDbFetchResult = oDatabase.ExecuteProc();
            }

            // A failed proc is logged but the id is still returned. On create this may be empty,
            // and on modify it is the existing id.
            if (!oDbFetchResult.Successful)
            {
                Logger.Log("(error) executing proc in RestoreNotificationDevice_Conversation_Unity:" +
                    oDbFetchResult.ToString());
            }
            return strNotificationDeviceObjectId;
        }

        #endregion

        #region private string RestoreNotificationDevice_Pager_Unity(DataRow oMdbDeviceRow, string pCxnUserObjectId, string pCxnDeviceName)
        
        /// <summary>
        /// This function is used to create or update a pager based notification device
        /// </summary>
        /// <param name="oMdbDeviceRow"></param>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pCxnDeviceName"></param>
        /// <returns></returns>
        
        
        private string RestoreNotificationDevice_Pager_Unity(DataRow oMdbDeviceRow, string pCxnUserObjectId, string pCxnDeviceName)
        {
            Logger.LogMethodEntry("RestoreNotificationDevice_Pager_Unity", this);

            ConnectionAdoNetDatabaseFunctions oDatabase = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            // An empty number returns "" without any database call.
            if (oMdbDeviceRow["DevicePhoneNumber"].ToString().Length == 0)
            {
                Logger.Log("(information) pager based notification device had an empty phone number - skipping");

                return "";
            }

            string strSelectCommandText;
            string strNotificationDeviceObjectId;

            // Search for the same device name and display name match first, we don't want to
            // restore the same notification device twice...

            if (pCxnDeviceName.Equals("Other", StringComparison.InvariantCultureIgnoreCase))
            {
                // For the device name "Other", we also need to add a where clause that matches
                // their notification display name...  For all other device names, we just want
                // to modifify an existing notification device by the same name.

                strSelectCommandText = "SELECT ObjectID FROM vw_NotificationDevicePager " +
                                       "WHERE SubscriberObjectID=? AND DeviceName='Other' AND " + 
                                       "fn_tolower(DisplayName)=?";

                strNotificationDeviceObjectId = oDatabase.GetSingleValueFromQuery(
                    strSelectCommandText, true, "", pCxnUserObjectId, 
                    oMdbDeviceRow["Alias"].ToString().ToLower());
            }
            else
            {
                // This is not one of the device others, we can just search for existing display
                // names that already have the same device name, and just use that.

                strSelectCommandText = "SELECT ObjectID FROM vw_NotificationDevicePager " +
                                       "WHERE SubscriberObjectID=? AND DeviceName=? AND " +
                                       "fn_tolower(DisplayName)=?";

                strNotificationDeviceObjectId = oDatabase.GetSingleValueFromQuery(
                    strSelectCommandText, true, "", pCxnUserObjectId, pCxnDeviceName,
                    oMdbDeviceRow["Alias"].ToString().ToLower());
            }

            // If we didn't find a match, then we don't have one so create a new device.
            
            if (string.IsNullOrEmpty(strNotificationDeviceObjectId))
            {
                Logger.Log("        Creating new pager device");

                oDatabase.StartNewCommand("csp_NotificationDevicePagerCreate");
                oDatabase.AddCommandParam("pSubscriberObjectID", IfxType.Char, pCxnUserObjectId);
            }
            else
            {
                Logger.Log("        Updating existing pager device", true, false);

                oDatabase.StartNewCommand("csp_NotificationDevicePagerModify");
                oDatabase.AddCommandParam("pObjectID", IfxType.Char, strNotificationDeviceObjectId);
            }

            oDatabase.AddCommandParam("pActive", IfxType.Boolean, 
                oMdbDeviceRow["DeviceActive"].ToString());

            oDatabase.AddCommandParam("pAfterDialDigits", IfxType.VarChar,
                oMdbDeviceRow["DeviceAfterDialDigits"].ToString());
                
            oDatabase.AddCommandParam("pBusyRetryInterval", IfxType.Integer,
                DirectoryBackupDatabaseFunctions.GetConnectionValueFromUnityProperty("pBusyRetryInterval", 
                oMdbDeviceRow["DeviceBusyRetryInterval"].ToString()));

            oDatabase.AddCommandParam("pDeviceName", IfxType.VarChar, pCxnDeviceName);

            oDatabase.AddCommandParam("pDialDelay", IfxType.Integer,
                oMdbDeviceRow["DeviceDialDelay"].ToString());

            oDatabase.AddCommandParam("pDisplayName", IfxType.VarChar, 
                oMdbDeviceRow["Alias"].ToString());

            oDatabase.AddCommandParam("pPhoneNumber", IfxType.VarChar, 
                ForcePhoneNumberToConnectionFormat(oMdbDeviceRow["devicePhoneNumber"].ToString()));

            oDatabase.AddCommandParam("pRetriesOnBusy", IfxType.Integer,
                oMdbDeviceRow["DeviceRetriesOnBusy"].ToString());

            oDatabase.AddCommandParam("pRetriesonRNA", IfxType.Integer,
                oMdbDeviceRow["DeviceRetriesOnRNA"].ToString());

            oDatabase.AddCommandParam("pRingsToWait", IfxType.Integer,
                oMdbDeviceRow["DeviceRingsToWait"].ToString());

            oDatabase.AddCommandParam("pRNARetryInterval", IfxType.Integer, 
                DirectoryBackupDatabaseFunctions.GetConnectionValueFromUnityProperty("PRNARETRYINTERVAL", 
                oMdbDeviceRow["DeviceRNARetryInterval"].ToString()));

            oDatabase.AddCommandParam("pSendCallerID", IfxType.Boolean, 
                oMdbDeviceRow["DeviceSendCallerID"].ToString());

            oDatabase.AddCommandParam("pSendCount", IfxType.Boolean, 
                oMdbDeviceRow["DeviceSendCount"].ToString());

            oDatabase.AddCommandParam("pWaitConnect", IfxType.Boolean, 
                oMdbDeviceRow["DeviceWaitConnect"].ToString());

            // The switch object id has all of our switches marked as "Unknown Switch"
            // we therefore need to resolve it to the switch...

            string strNewSwitchObjectId;
            // An unresolved switch leaves pMediaSwitchObjectID unset, so the procedure's template
            // switch is used.
            if (DirectoryBackupDatabaseFunctions.GetNewObjectId(
                oMdbDeviceRow["SwitchID"].ToString(), UnityObjectType.Switch, out strNewSwitchObjectId))
            {
                oDatabase.AddCommandParam("pMediaSwitchObjectID", IfxType.Char, strNewSwitchObjectId);
            }
            else
            {
                Logger.Log("(warning) could not resolve switch reference for this " +
                    "notification device - defaulting to the template switch reference");
            }

            // For restore to 10.0 it runs a check that really shouldn't be done...
            if (GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(7, 0, 1, 18, 0))
            {
                oDatabase.AddCommandParam("pNoRestrictionTableCheck", IfxType.SmallInt, 1);
            }

            DbFetchResult oDbFetchResult;

            if (string.IsNullOrEmpty(strNotificationDeviceObjectId))
            {
                // The new pager ObjectId comes back only on create.
                oDbFetchResult = oDatabase.ExecuteProc(out strNotificationDeviceObjectId, "");
            }
            else
            {
                oDbFetchResult = oDatabase.ExecuteProc();
            }

            if (!oDbFetchResult.Successful)
            {
                // Hard Fail
                Logger.Log("(error) executing proc in RestoreNotificationDevice_Pager_Unity:" +
                    oDbFetchResult.ToString());
            }
            return strNotificationDeviceObjectId;
        }

        #endregion

        #region private string RestoreNotificationDevice_Smtp_Unity(DataRow oMdbDeviceRow, string pCxnUserObjectId, string pCxnDeviceName)
        
        /// <summary>
        /// This function is used to create or update an SMTP based notification device
        /// </summary>
        /// <param name="oMdbDeviceRow"></param>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pCxnDeviceName"></param>
        /// <returns></returns>
        
        
        private string RestoreNotificationDevice_Smtp_Unity(DataRow oMdbDeviceRow, string pCxnUserObjectId, string pCxnDeviceName)
        {
            Logger.LogMethodEntry("RestoreNotificationDevice_Smtp_Unity", this);

            ConnectionAdoNetDatabaseFunctions oDatabase = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            // The device is skipped only when the SMTP address is empty. The phone number may be
            // blank.
            if (oMdbDeviceRow["DeviceSMTPAddress"].ToString().Length == 0)
            {
                Logger.Log("(information) SMTP based notification device had an empty phone number - skipping");

                return "";
            }

            string strSelectCommandText;
            string strNotificationDeviceObjectId;

            // Search for the same device name and display name match first, we don't want to
            // restore the same notification device twice...

            if (pCxnDeviceName.Equals("Other", StringComparison.InvariantCultureIgnoreCase))
            {
                // For the device name "Other", we also need to add a where clause that matches
                // their notification display name...  For all other device names, we just want
                // to modifify an existing notification device by the same name.

                strSelectCommandText = "SELECT ObjectID FROM vw_NotificationDeviceSmtp " +
                                       "WHERE SubscriberObjectID=? AND DeviceName='Other' AND " + 
                                       "fn_tolower(DisplayName)=?";

                strNotificationDeviceObjectId = oDatabase.GetSingleValueFromQuery(
                    strSelectCommandText, true, "", pCxnUserObjectId, 
                    oMdbDeviceRow["Alias"].ToString().ToLower());
            }
            else
            {
                // This is not one of the device others, we can just search for existing display
                // names that already have the same device name, and just use that.

                strSelectCommandText = "SELECT ObjectID FROM vw_NotificationDeviceSmtp " +
                                       "WHERE SubscriberObjectID=? AND fn_tolower(DeviceName)=? AND " +
                                       "fn_tolower(DisplayName)=?";

                strNotificationDeviceObjectId = oDatabase.GetSingleValueFromQuery(
                    strSelectCommandText, true, "", pCxnUserObjectId, pCxnDeviceName.ToLower(),
                    oMdbDeviceRow["Alias"].ToString().ToLower());
            }

            // If we didn't find a match, then we don't have one so create a new device.
            
            if (string.IsNullOrEmpty(strNotificationDeviceObjectId))
            {
                Logger.Log("        Creating new SMTP device");

                oDatabase.StartNewCommand("csp_NotificationDeviceSmtpCreate");
                oDatabase.AddCommandParam("pSubscriberObjectID", IfxType.Char, pCxnUserObjectId);
            }
            else
            {
                Logger.Log("        Updating existing SMTP device", true, false);

                oDatabase.StartNewCommand("csp_NotificationDeviceSmtpModify");
                oDatabase.AddCommandParam("pObjectID", IfxType.Char, strNotificationDeviceObjectId);
            }

            oDatabase.AddCommandParam("pActive", IfxType.Boolean,
                oMdbDeviceRow["DeviceActive"].ToString());

            oDatabase.AddCommandParam("pDeviceName", IfxType.VarChar,
                pCxnDeviceName);

            oDatabase.AddCommandParam("pDisplayName", IfxType.VarChar,
                oMdbDeviceRow["Alias"].ToString());

            // Dashes are removed before the phone number is formatted.
            oDatabase.AddCommandParam("pPhoneNumber", IfxType.VarChar,
                ForcePhoneNumberToConnectionFormat(oMdbDeviceRow["devicePhoneNumber"].ToString().Replace("-", "")));

            oDatabase.AddCommandParam("pSendCallerID", IfxType.Boolean,
                oMdbDeviceRow["DeviceSendCallerID"].ToString());

            oDatabase.AddCommandParam("pSendCount", IfxType.Boolean,
                oMdbDeviceRow["DeviceSendCount"].ToString());

            oDatabase.AddCommandParam("pSendPCALink", IfxType.Boolean,
                oMdbDeviceRow["DeviceSendPCALink"].ToString());

            // The address is passed through QuerySafe before it is stored.
            oDatabase.AddCommandParam("pSMTPAddress", IfxType.LVarChar,
                oMdbDeviceRow["DeviceSMTPAddress"].ToString().QuerySafe());

            // We don't need to restore this value if it is the default...

            if (!oMdbDeviceRow["deviceStaticText"].ToString().Equals("<%VMI_URL%>"))
            {
                oDatabase.AddCommandParam("pStaticText", IfxType.LVarChar,
                    oMdbDeviceRow["deviceStaticText"].ToString().QuerySafe());
            }

            DbFetchResult oDbFetchResult;

            if (string.IsNullOrEmpty(strNotificationDeviceObjectId))
            {
                // The new SMTP device ObjectId comes back only on create.
                oDbFetchResult = oDatabase.ExecuteProc(out strNotificationDeviceObjectId, "");
            }
            else
            {
                oDbFetchResult = oDatabase.ExecuteProc();
            }

            if (!oDbFetchResult.Successful)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                // Hard Fail
                Logger.Log("(error) executing proc in RestoreNotificationDevice_Smtp_Unity:" +
                    oDbFetchResult.ToString());
            }
            return strNotificationDeviceObjectId;
        }
        #endregion

        private string CreateNotificationSchedule_Unity(string pScheduleDisplayName, 
            string pUnityScheduleString, string pCxnUserObjectId)
        {
            Logger.LogMethodEntry("CreateNotificationSchedule_Unity", this);

            DbFetchResult oDbFetchResult;
            ConnectionAdoNetDatabaseFunctions oDatabase = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            // Schedules are matched on display name alone, compared in lowercase, and not on
            // owner. So a schedule with the same name that belongs to anyone is reused.
            string strSelectCommandText = "SELECT ObjectID FROM vw_Schedule WHERE fn_tolower(DisplayName)=?";
            string strNotificationScheduleSetObjectId;
            string strNotificationScheduleObjectId = 
                oDatabase.GetSingleValueFromQuery(strSelectCommandText, true, "", 
                    pScheduleDisplayName.ToLower());
            
            // If we didn't find the schedule on the destination server, then create a new one...

            if (string.IsNullOrEmpty(strNotificationScheduleObjectId))
            {
                oDatabase.StartNewCommand("csp_schedulecreate");
                
                oDatabase.AddCommandParam("pOwner_SubscriberObjectID", IfxType.Char, pCxnUserObjectId);
                oDatabase.AddCommandParam("pDisplayName", IfxType.VarChar, pScheduleDisplayName);

			//if this is a standalone restoring to a tenant
			//we do we need to restore personal schedules

            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup & GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0)) {
			oDatabase.AddCommandParam("pTenantObjectId", IfxType.Char, GlobalItems.CurrentTenantObjectId);
			}
                // On create, the new schedule ObjectId comes back through the out parameter. It is
                // needed later for the member map and the details.
                oDbFetchResult = oDatabase.ExecuteProc(out strNotificationScheduleObjectId, "");

                if (!oDbFetchResult.Successful)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) failed creating new schedule in CreateNotificationSchedule_Unity:" + oDbFetchResult.ToString());
                    return "";
                }

                // Schedule Sets...
                oDatabase.StartNewCommand("csp_schedulesetcreate");

                oDatabase.AddCommandParam("pOwner_SubscriberObjectID", IfxType.Char, pCxnUserObjectId);
                oDatabase.AddCommandParam("pDisplayName", IfxType.VarChar, pScheduleDisplayName);
				
				// This uses the same tenant condition as the schedule, so the schedule and its set
				// end up under the same tenant.
				if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup & GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0)) {
				oDatabase.AddCommandParam("pTenantObjectId", IfxType.Char, GlobalItems.CurrentTenantObjectId);
				}

                oDbFetchResult = oDatabase.ExecuteProc(out strNotificationScheduleSetObjectId, "");

                if (!oDbFetchResult.Successful)
                {
                    Logger.Log("(error) failed creating new scheduleSet in CreateNotificationSchedule_Unity:" + oDbFetchResult.ToString());
                    return "";
                }

                // Create the Schedule Set Member Map

                oDatabase.StartNewCommand("csp_ScheduleSetMemberMapCreate");
                oDatabase.AddCommandParam("pScheduleObjectID", IfxType.Char, strNotificationScheduleObjectId);
                oDatabase.AddCommandParam("pScheduleSetObjectID", IfxType.Char, strNotificationScheduleSetObjectId);

                oDbFetchResult = oDatabase.ExecuteProc();

                if (!oDbFetchResult.Successful)
                {
                    Logger.Log("(warning) mapping schedule and schedule set failed in CreateNotificationSchedule_Unity:" + 
                        oDbFetchResult.ToString());
                }
            }
            else
            {
                // Since we are not going to create a new schedule set then we need to get the 
                // existing schedule set that is assigned

                strSelectCommandText = "SELECT ObjectID FROM vw_ScheduleDetail WHERE ScheduleObjectID=?";
                DataTable oDataTable;
                oDbFetchResult = oDatabase.FillDataTableBlocking(strSelectCommandText, out oDataTable,
                    false, strNotificationScheduleObjectId);

                if (!oDbFetchResult.Successful)
                {
                    Logger.Log("(error) fetching schedule details for removal in CreateNotificationSchedule_Unity:" + 
                        oDbFetchResult.ToString());
                    return "";
                }

                foreach (DataRow oDataRow in oDataTable.Rows)
                {
                    oDatabase.StartNewCommand("csp_scheduledetaildelete");
                    oDatabase.AddCommandParam("pObjectID", IfxType.Char, oDataRow[0].ToString());
                    // A failed delete only logs a warning, and removal carries on with the
                    // remaining details.
                    oDbFetchResult = oDatabase.ExecuteProc();

                    if (!oDbFetchResult.Successful)
                    {
                        Logger.Log("(warning) failed to remove schedule detail in CreateNotificationSchedule_Unity:" + 
                            oDbFetchResult.ToString());
                    }
                }
                
                strSelectCommandText = "SELECT ScheduleSetObjectId from vw_ScheduleSetMemberMap " +
                                       "WHERE ScheduleObjectID=?";

                // Any set that maps this schedule is used. If none is mapped, the id comes back
                // empty and is returned that way, although the details are still rebuilt.
                strNotificationScheduleSetObjectId = oDatabase.GetSingleValueFromQuery(
                    strSelectCommandText, false, "", strNotificationScheduleObjectId);
            }

            // Schedules...
            GenerateNotificationScheduleDetail(pScheduleDisplayName, strNotificationScheduleObjectId,
                pUnityScheduleString);

            // The caller receives the schedule set id, not the schedule id, because notification
            // rules refer to sets.
            return strNotificationScheduleSetObjectId;
        }


        #region public void GenerateNotificationScheduleDetail(string pScheduleDisplayName, 
        //    string pCxnScheduleObjectId, string pUnityScheduleString)

        /// <summary>
        /// This function is used to convert the Unity Notification Schedule detail in mdb
        /// storage format into Connection notification schedules.
        /// </summary>
        /// <param name="pScheduleDisplayName"></param>
        /// <param name="pCxnScheduleObjectId"></param>
        /// <param name="pUnityScheduleString"></param>


        public void GenerateNotificationScheduleDetail(string pScheduleDisplayName, 
            string pCxnScheduleObjectId, string pUnityScheduleString)
        {
            Logger.LogMethodEntry("GenerateNotificationScheduleDetail", "Users.cs");

            Logger.Log("        Adding details for notification schedule=" + pScheduleDisplayName, true, false);

            // The Unity Notification Schedule will be a string of length in increments of 10.

            // For instance, a six detail schedule would look like this string:

            // notificationScheduleWeekdayStart
            // 01010A0000001B0000002F00000030000000340000

            // "01" Number of Active Days (hex)  Monday is 2, Tuesday/Thurs is 4, 
            //      Monday through Friday = 2 + 4 + 8 + 16 + 32 = 62
            //
            // "01" Start Hour (military time - 00 to 23)
            // "0A" Start Minutes (00 to 59)
            // "00" End Hour (including 24)
            // "00" End Minutes

            if (pUnityScheduleString.Length < 10)
            {
                Logger.Log("(error) invalid schedule string passed into " +
                    "GenerateNotificationScheduleDetail in modImportUnityObject - the string is too short:" + 
                    pUnityScheduleString);
                return;
            }

            // Go in increments of 10 through the string to get each Notification Schedule Detail
            
            for (int iScheduleDetailCount = pUnityScheduleString.Length / 10,                        
                 iScheduleDetailIncrement = 0;
                 iScheduleDetailIncrement < iScheduleDetailCount; iScheduleDetailIncrement++)
            {
                // The first two characters of each 10-character block are read as hex. For
                // example, "3E" is 62, which is the Monday-to-Friday value in the example above.
                int iActiveDaysInUnityFormat = Convert.ToInt32(
                    pUnityScheduleString.Substring((iScheduleDetailIncrement * 10), 2), 16);

                // Get the enum values for Unity Active Days, we just need to loop through these.

                DayEnum[] oDayEnums = (DayEnum[])Enum.GetValues(typeof(DayEnum));
                // Starts with no days set and ORs in each matching DayEnum flag. A mask of 0 gives
                // a detail with no active days.
                DayEnum oSchedulScheduleActiveDays = 0;

                foreach (DayEnum oDayEnum in oDayEnums)
                {
                    // If the Unity notification detail has set this bit, then that day is
                    // considered "active" so we need to mark the Connection notification
                    // detail as active as well...

                    if ((((iActiveDaysInUnityFormat) ^ ((int)oDayEnum)) < iActiveDaysInUnityFormat))
                    {
                        oSchedulScheduleActiveDays = (oSchedulScheduleActiveDays | oDayEnum);
                    }
                    // Example:

                    // Say Monday through Fri is selected....

                    // FRI = 58(-1) 111010     58 ^ 32 =  26  26 < 58   MATCH
                    // THUR = 58(-2) 111010     58 ^ 16 =  42  42 < 58   MATCH
                    // WED = 58(-4) 111010      58 ^ 8 =  50  50 < 58    MATCH
                    // TUE = 58(-8) 111010      58 ^ 4 =  54  54 < 58    MATCH
                    // MON = 58(-16) 111010     58 ^ 2 =  56   56 < 58   MATCH
                    // SUN = 58(-32) 111010     58 ^ 1 =  57   57 < 58   NO MATCH - Not included
                    // ADHOC = 58(-64) 111010   58 ^ 64 = 122  122 < 58 NO MATCH - Not Included
                    // Others = 58(-128)        58 ^ 128 = 186  186 < 58 NO MATCH - Not Included
                }

                // Figure out the start and end times...

                int iNotificationDetailStartHour;
                // The hour and minute pairs are parsed with int.TryParse. A pair that fails to
                // parse skips only this detail, and the loop moves on to the next block.
                if (!int.TryParse(pUnityScheduleString.Substring((iScheduleDetailIncrement * 10) + 2, 2), 
                    out iNotificationDetailStartHour))
                {
                    Logger.Log("(error) processing start time hour in Unity schedule string in " +
                        "GenerateNotificationScheduleDetail:" + pUnityScheduleString);
                    continue;
                }

                int iNotificationDetailStartMinute;
                if (!int.TryParse(pUnityScheduleString.Substring((iScheduleDetailIncrement * 10) + 4, 2), 
                    out iNotificationDetailStartMinute))
                {
                    Logger.Log("(error) processing start time minute in Unity schedule string in " +
                        "GenerateNotificationScheduleDetail:" + pUnityScheduleString);
                    continue;
                }

                // Only the time part matters here, so a fixed date is used. An hour above 23 or a
                // minute above 59 makes the DateTime constructor throw, and that ends the whole
                // loop.
                DateTime dtNotificationDetailStart = new DateTime(2000, 1, 1, iNotificationDetailStartHour,
                    iNotificationDetailStartMinute, 0);

                int iNotificationDetailEndHour;
                if (!int.TryParse(pUnityScheduleString.Substring((iScheduleDetailIncrement * 10) + 6, 2), 
                    out iNotificationDetailEndHour))
                {
                    Logger.Log("(error) processing end time hour in Unity schedule string in " +
                        "GenerateNotificationScheduleDetail:" + pUnityScheduleString);
                    continue;
                }

                int iNotificationDetailEndMinute;
                if (!int.TryParse(pUnityScheduleString.Substring((iScheduleDetailIncrement * 10) + 8, 2), 
                    out iNotificationDetailEndMinute))
                {
                    Logger.Log("(error) processing end time minute in Unity schedule string in " +
                        "GenerateNotificationScheduleDetail:" + pUnityScheduleString);
                    continue;
                }

                
                DateTime dtNotificationDetailEnd;
                bool blnStartToEndOfDay = false;
                
                // An end hour of 24 means "until end of day". It cannot be built as a DateTime, so
                // 23:59:59 is used instead and the flag is set. AddScheduleDetail then sends NULL
                // rather than minutes.
                if (iNotificationDetailEndHour == 24)
                {
                    dtNotificationDetailEnd = new DateTime(2000, 1, 1, 23, 59, 59);
                    blnStartToEndOfDay = true;
                }
                else
                {
                    // The end minutes are ignored when the end hour is 24. They are only used for
                    // other end hours.
                    dtNotificationDetailEnd = new DateTime(2000, 1, 1, iNotificationDetailEndHour, 
                        iNotificationDetailEndMinute, 0);
                }

                // Now write the detail to the database...

                AddScheduleDetail(pCxnScheduleObjectId, oSchedulScheduleActiveDays, 
                    dtNotificationDetailStart, dtNotificationDetailEnd, blnStartToEndOfDay, 
                    "Detail for " + pScheduleDisplayName);
            }
        }

        #endregion

        #region private void AddScheduleDetail( ... )

        /// <summary>
        /// This function is used to add a single detail (active days, start and end time)
        /// to a Connection schedule.
        /// </summary>
        
        
        private void AddScheduleDetail(string pCxnScheduleObjectId, DayEnum pActiveDays, 
            DateTime pStartTime, DateTime pEndTime, bool pTillEndOfDay, string pSubject)
        {
            Logger.LogMethodEntry("AddScheduleDetail", "Users.cs");

            // Times are sent as minutes after midnight, and seconds are dropped. For example,
            // 17:30 gives 17*60+30 = 1050, and 23:59:59 would give 1439.
            long lngEndTimeInMinutes = ((pEndTime.Hour * 60) + pEndTime.Minute);
            long lngStartTimeInMinutes = ((pStartTime.Hour * 60) + pStartTime.Minute);

            ConnectionAdoNetDatabaseFunctions oDatabase = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            oDatabase.StartNewCommand("csp_ScheduleDetailCreate");
            oDatabase.AddCommandParam("pScheduleObjectID", IfxType.Char, pCxnScheduleObjectId);
            oDatabase.AddCommandParam("pSubject", IfxType.LVarChar, pSubject);
            oDatabase.AddCommandParam("pStartTime", IfxType.Integer, lngStartTimeInMinutes);
            
            // When the detail runs to the end of the day, the end time is sent as NULL instead of
            // 1439.
            if (pTillEndOfDay)
            {
                oDatabase.AddCommandParam("pEndTime", IfxType.Integer, "NULL");
            }
            else
            {
                oDatabase.AddCommandParam("pEndTime", IfxType.Integer, lngEndTimeInMinutes);
            }

            DayEnum[] oDayEnums = (DayEnum[])Enum.GetValues(typeof(DayEnum));

            foreach (DayEnum oDayEnum in oDayEnums)
            {
                // If the Unity notification detail has set this bit, then that day is
                // considered "active" so we need to mark the Connection notification
                // detail as active as well...

                if (pActiveDays.HasFlag(oDayEnum))
                {
                    oDatabase.AddCommandParam("pIsActive" + oDayEnum.ToString(), IfxType.Boolean, true);
                }
            }

            string strDetailObjectId;
            DbFetchResult oDbFetchResult = oDatabase.ExecuteProc(out strDetailObjectId, "");

            if (!oDbFetchResult.Successful)
            {

                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                // Hard Fail...
                Logger.Log("(error) executing proc in AddScheduleDetail on User.cs:" + oDbFetchResult.ToString());
            }

        }
        #endregion
        
        #region private bool RestoreNotificationRule_Unity( ... )
        
        /// <summary>
        /// This function is used to update the notification rule that belongs to a restored
        /// notification device.
        /// </summary>
        /// <param name="pCxnUserObjectId"></param>
        /// <param name="pCxnScheduleSetObjectId"></param>
        /// <param name="pCxnNotificationDeviceObjectId"></param>
        /// <param name="pMdbDeviceRow"></param>
        /// <returns></returns>
        
        
        private bool RestoreNotificationRule_Unity(string pCxnUserObjectId, string pCxnScheduleSetObjectId, 
            string pCxnNotificationDeviceObjectId, DataRow pMdbDeviceRow)
        {
            Logger.LogMethodEntry("RestoreNotificationRule_Unity", "Users.cs");

            ConnectionAdoNetDatabaseFunctions oDatabase = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            // First we need to find the notification rule for this notification device because
            // the creation of a notification device automatically creates a notification rule...

            string strSelectCommandText = "SELECT ObjectID from vw_NotificationRule " +
                                          "WHERE NotificationDeviceObjectId=?";

            // Creating a device also creates its rule, so the rule is looked up by device
            // ObjectId. A device id of "" (a skipped device) finds nothing, and the method returns
            // false.
            string strNotificationRuleObjectId = oDatabase.GetSingleValueFromQuery(
                strSelectCommandText, false, "", pCxnNotificationDeviceObjectId);

            // This should never really happen but...

            if (string.IsNullOrEmpty(strNotificationRuleObjectId))
            {
                Logger.Log("(error) cannot find notification rule for device in " +
                    "RestoreNotificationRule_Unity on Users.cs:" +
                    pCxnNotificationDeviceObjectId);
                return false;
            }

            int iEventTriggerMask = GetEventMaskFormUnityCriteriaString(
                pMdbDeviceRow["RuleCriteriaId"].ToString());

            // Now we need to search for the failover rule, for all failed events for this notification
            // device, the ConnectionFailRule field contains the name of the notification device and
            // Rule 1 is concatenated to the end.
            // For instance, if I had a notification device name "Bob" then the name of the notification
            // rule would be "Bob Rule 1".

            string strFailoverRuleObjectId = "";
            // Only the text " Rule" is removed from the stored name. For example, "Bob Rule 1"
            // becomes "Bob 1", and that value is then compared against the rule DisplayName. An
            // empty RuleFailRule leaves the failover unset.
            string strFailoverRuleName = pMdbDeviceRow["RuleFailRule"].ToString().Replace(" Rule", "");
            
            if (!string.IsNullOrEmpty(strFailoverRuleName))
            {    
                // Now that we have the fail rule, lets see if this user has the failover rule that
                // we need to assign to this rule...

                strSelectCommandText = "SELECT ObjectID from vw_NotificationRule " +
                                       "WHERE SubscriberObjectID=? AND DisplayName=?";

                // The lookup is limited to rules owned by this user. A missing match only logs a
                // warning, and the rule is then modified without pFailRuleObjectID.
                strFailoverRuleObjectId = oDatabase.GetSingleValueFromQuery(
                    strSelectCommandText, true, "", pCxnUserObjectId, strFailoverRuleName);

                if (string.IsNullOrEmpty(strFailoverRuleObjectId))
                {
                    Logger.Log("(warning) could not find failover rule for this " +
                        "notification device:" + strFailoverRuleName);
                }
            }

            oDatabase.StartNewCommand("csp_notificationrulemodify");
            oDatabase.AddCommandParam("pObjectId", IfxType.Char, strNotificationRuleObjectId);
            // An empty schedule set id, returned when schedule creation failed, is still passed
            // here as it is.
            oDatabase.AddCommandParam("pScheduleSetObjectID", IfxType.Char, pCxnScheduleSetObjectId);
            oDatabase.AddCommandParam("pRepeatNotify", IfxType.Boolean, pMdbDeviceRow["RuleRepeatNotify"].ToString());
            oDatabase.AddCommandParam("pInitialDelay", IfxType.Integer, pMdbDeviceRow["RuleInitialDelay"].ToString());

                oDatabase.AddCommandParam("pRepeatInterval", IfxType.Integer, 
                    DirectoryBackupDatabaseFunctions.GetConnectionValueFromUnityProperty("pRepeatInterval",
                        pMdbDeviceRow["RuleRepeatInterval"].ToString()));
            
            oDatabase.AddCommandParam("pEventMask", IfxType.Integer, iEventTriggerMask);

            // pFailRuleObjectID is only sent when a failover rule was found. Otherwise the rule
            // keeps whatever failover it already had.
            if (!string.IsNullOrEmpty(strFailoverRuleObjectId))
            {
                oDatabase.AddCommandParam("pFailRuleObjectID", IfxType.Char, strFailoverRuleObjectId);
            }

            DbFetchResult oDbFetchResult = oDatabase.ExecuteProc();

            if (!oDbFetchResult.Successful)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                // Hard Fail...
                Logger.Log("(error) executing proc in RestoreNotificationRule_Unity on Users.cs:" + oDbFetchResult.ToString());
                return false;
            }
            return true;
        }
        #endregion
        
        #region private int GetEventMaskFormUnityCriteriaString( ... )

        // The rule criteria Ids are stored into the database as a string of digits, each
        // digit is mapped to the matching Connection event mask value below.
        
        private int GetEventMaskFormUnityCriteriaString(string pCriteriaString)
        {
            int iTotalSum = 0;

            // Each digit is tested with Contains, so its position and any repeats do not matter.
            // "1" and "2" add 4 and 8, "5" and "6" add 64 and 128, and "3" and "4" add nothing.
            // For example, "156" gives 4+64+128 = 196.
            if (pCriteriaString.Contains("1")) iTotalSum += 4;      //1              // Voicemail Saved
            if (pCriteriaString.Contains("2")) iTotalSum += 8;      //2              //<CallerInput>0
            if (pCriteriaString.Contains("3")) { }                  //<MessageFound>8
            if (pCriteriaString.Contains("4")) { }                  //<NotifyMessage>16 
            if (pCriteriaString.Contains("5")) iTotalSum += 64;     //<EmailMessage>4
            if (pCriteriaString.Contains("6")) iTotalSum += 128;    //<SendMessage>32
            // "7" and "8" replace the sum instead of adding to it, and "8" is tested last. So any
            // string containing "8" always returns 2, and a string with "7" but no "8" returns 1.
            // An empty string returns 0.
            if (pCriteriaString.Contains("7")) iTotalSum = 1;       //<LogonFailure>3
            if (pCriteriaString.Contains("8")) iTotalSum = 2;       //<CalendarEvent>1
            
            return iTotalSum;
        }

        #endregion
    }
}
