/*
 * Restores a single pager or SMTP notification device from the backup onto the destination
 * Connection server. It returns the destination device id, which RestoreNotificationObjects_Cxn
 * then attaches a rule to. Each method reads one backup row and skips the device when its phone
 * number or SMTP address is blank. It then either modifies an existing destination device with the
 * same owner, DeviceName and DisplayName, or creates a new one. Which parameters are sent depends
 * on the backup database revision and, for some, on the destination server version.
 */
using System;
using Calranex.Utility;
using System.Diagnostics;
using System.Data;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    public partial class Users
    {
        /// <summary>
        /// Returns the destination pager device id, or an empty string when the backup row cannot
        /// be read, is not unique or has no phone number. An empty result makes the caller skip the
        /// device's rule.
        /// </summary>
        private string RestoreNotificationDevice_Pager_Cxn(String pMdbNotificationDeviceObjectId, String pCxnUserObjectId)
        {
            Logger.LogMethodEntry("RestoreNotificationDevices_Pager_Cxn", this);
            ConnectionAdoNetDatabaseFunctions fn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            String SQL;

            //get the pager device that we are replicating
            SQL = "SELECT * FROM CUC_NotificationDevicePager WHERE ObjectID=?";
            DataTable dtPager;
            var dbfr = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(SQL,
                out dtPager, false, pMdbNotificationDeviceObjectId);
            if (!dbfr.Successful)
            {
                Logger.Log("(error) fetching device data in RestoreNotificationDevices_Pager_Cxn:" + dbfr.ToString(),
                    true, true, false, false, false, false, false);
                return "";
            }
            // The row must be unique: zero rows or more than one row both return empty, the same
            // as a failed fetch.
            if (dtPager == null || dtPager.Rows.Count != 1)
            {
                Logger.Log("(error) could not find notification device in MDB backup on RestoreNotificationDevices_Pager_Cxn using ObjectID=" +
                    pMdbNotificationDeviceObjectId, true, true, false, false, false, false, false);
                return "";
            }
            DataRow drPager = dtPager.Rows[0];

            // A blank PhoneNumber stops the restore of this device, and through the empty return,
            // of its rule.
            if (drPager["PhoneNumber"].ToString().Length == 0)
            {
                Logger.Log("(warning) phone based notification device had an empty phone number - skipping",
                    true, true, false, false, false, false, false);
                return "";
            }

            //check to see if we already have a device created with this name
            SQL = "SELECT ObjectID FROM vw_NotificationDevicePager WHERE SubscriberObjectID=? AND DeviceName=? AND DisplayName=?";
            // Matching on owner plus both names means a repeated restore updates the earlier copy.
            // A device renamed on the destination will not match, and a new one is created.
            String objId = fn.GetSingleValueFromQuery(SQL, true, "", pCxnUserObjectId, drPager["DeviceName"].ToString(),
                drPager["DisplayName"].ToString());
            if (String.IsNullOrEmpty(objId))
            {
                Logger.Log("        Creating new pager device", true, true, false, false, false, false, false);
                fn.StartNewCommand("csp_NotificationDevicePagerCreate", true);
                fn.AddCommandParam("pSubscriberObjectID", IfxType.Char, pCxnUserObjectId);
            }
            else
            {
                Logger.Log("        Updating existing pager device", true, false, false, false, false, false, false);
                fn.StartNewCommand("csp_NotificationDevicePagerModify", true);
                fn.AddCommandParam("pObjectID", IfxType.Char, objId);
            }

            // Backups of revision 39 and later supply the Active flag; older ones are restored as
            // active.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 39)
            {
                fn.AddCommandParam("pActive", IfxType.Boolean, drPager["Active"].ToString());
            }
            else
            {
                fn.AddCommandParam("pActive", IfxType.Boolean, true);
            }
            fn.AddCommandParam("pAfterDialDigits", IfxType.VarChar, drPager["AFterDialDigits"].ToString());
            fn.AddCommandParam("pBusyRetryInterval", IfxType.Integer, drPager["BusyRetryInterval"].ToString());
            fn.AddCommandParam("pDeviceName", IfxType.VarChar, drPager["DeviceName"].ToString());
            fn.AddCommandParam("pDialDelay", IfxType.Integer, drPager["DialDelay"].ToString());
            fn.AddCommandParam("pDisplayName", IfxType.VarChar, drPager["DisplayName"].ToString().QuerySafe());
            fn.AddCommandParam("pMaxBody", IfxType.Integer, drPager["MaxBody"].ToString());
            fn.AddCommandParam("pMaxSubject", IfxType.Integer, drPager["MaxSubject"].ToString());
            fn.AddCommandParam("pPhoneNumber", IfxType.VarChar, drPager["PhoneNumber"].ToString());
            fn.AddCommandParam("pRetriesOnBusy", IfxType.Integer, drPager["RetriesOnBusy"].ToString());
            fn.AddCommandParam("pRetriesonRNA", IfxType.Integer, drPager["RetriesOnRNA"].ToString());
            fn.AddCommandParam("pRingsToWait", IfxType.Integer, drPager["RingsToWait"].ToString());
            fn.AddCommandParam("pRNARetryInterval", IfxType.Integer, drPager["RNARetryInterval"].ToString());
            fn.AddCommandParam("pSendCallerID", IfxType.Boolean, drPager["SendCallerID"].ToString());
            fn.AddCommandParam("pSendCount", IfxType.Boolean, drPager["SendCount"].ToString());
            fn.AddCommandParam("pTransmitForcedAuthorizationCode", IfxType.Boolean, drPager["TransmitForcedAuthorizationCode"].ToString());
            fn.AddCommandParam("pWaitConnect", IfxType.Boolean, drPager["WaitConnect"].ToString());
            // The retry-on-success settings are read only from backups of revision 42 or later.
            // For earlier backups these two parameters are not sent.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 42)
            {
                fn.AddCommandParam("pRetriesOnSuccess", IfxType.Integer, drPager["RetriesOnSuccess"].ToString());
                fn.AddCommandParam("pSuccessRetryInterval", IfxType.Integer, drPager["SuccessRetryInterval"].ToString());
            }

            string MediaSwitchObjectId;
            // Maps the backup switch id to the destination's. If no mapping is found, the switch
            // parameter is left out and the restore continues.
            if (DirectoryBackupDatabaseFunctions.GetNewObjectId(drPager["MediaSwitchObjectID"].ToString(),
                Calranex.Utility.UnityObjectType.Switch, out MediaSwitchObjectId, true))
            {
                fn.AddCommandParam("pMediaSwitchObjectID", IfxType.Char, MediaSwitchObjectId);
            }
            else
            {
                Logger.Log("(warning) could not resolve switch reference for this notification device - defaulting to the template switch reference",
                    true, true, false, false, false, false, false);
            }

            // This is the same version gate the conversation device uses: the extra flag goes only
            // to destinations that pass IsConnectionVersionAtLeast(7, 0, 1, 18, 0).
            if (GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(7, 0, 1, 18, 0))
            {
                fn.AddCommandParam("pNoRestrictionTableCheck", IfxType.SmallInt, 1);
            }
            // A new device's id comes from the procedure's output. For an existing device, objId
            // already holds the destination id.
            if (String.IsNullOrEmpty(objId)) { dbfr = fn.ExecuteProc(out objId, ""); }
            else { dbfr = fn.ExecuteProc(); }
            if (!dbfr.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) executing proc in RestoreNotificationDevices_Pager_Cxn:" + dbfr.ToString(),
                    true, true, false, false, false, false, false);
            }

            return objId;
        }

        /// <summary>
        /// Returns the destination SMTP device id, or an empty string when the backup row is
        /// missing, is not unique or has a blank SMTPAddress. Unlike the phone-based devices, it
        /// sends no switch mapping and no restriction-table flag.
        /// </summary>
        private string RestoreNotificationDevice_Smtp_Cxn(String pMdbNotificationDeviceObjectId, String pCxnUserObjectId)
        {
            Logger.LogMethodEntry("RestoreNotificationDevice_Smtp_Cxn", this);
            ConnectionAdoNetDatabaseFunctions fn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            String SQL;

            //get the smtp device that we are replicating
            SQL = "SELECT * FROM CUC_NotificationDeviceSmtp WHERE ObjectID=?";
            DataTable dtSmtp;
            var dbfr = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(SQL,
                out dtSmtp, false, pMdbNotificationDeviceObjectId);
            if (!dbfr.Successful)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) fetching device data in RestoreNotificationDevice_Smtp_Cxn:" + dbfr.ToString(),
                    true, true, false, false, false, false, false);
                return "";
            }
            if (dtSmtp == null || dtSmtp.Rows.Count != 1)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }

                Logger.Log("(error) could not find notification device in MDB backup on RestoreNotificationDevice_Smtp_Cxn using ObjectID=" +
                    pMdbNotificationDeviceObjectId, true, true, false, false, false, false, false);
                return "";
            }
            DataRow drSmtp = dtSmtp.Rows[0];

            // A blank SMTPAddress skips the device and, through the empty return, its rule. This
            // case is logged as information rather than as a warning.
            if (drSmtp["SMTPAddress"].ToString().Length == 0)
            {
                Logger.Log("(information) smtp based notification device had an empty smtpAddress field - skipping",
                    true, true, false, false, false, false, false);
                return "";
            }

            //check to see if we already have a device created with this name
            SQL = "SELECT ObjectID FROM vw_NotificationDeviceSmtp WHERE SubscriberObjectID=? AND DeviceName=? AND DisplayName=?";
            String objId = fn.GetSingleValueFromQuery(SQL, true, "", pCxnUserObjectId, drSmtp["DeviceName"].ToString(),
                drSmtp["DisplayName"].ToString());
            if (String.IsNullOrEmpty(objId))
            {
                Logger.Log("        Creating new SMTP device", true, true, false, false, false, false, false);
                fn.StartNewCommand("csp_NotificationDeviceSmtpCreate", true);
                fn.AddCommandParam("pSubscriberObjectID", IfxType.Char, pCxnUserObjectId);
            }
            else
            {
                Logger.Log("        Updating existing SMTP device", true, false, false, false, false, false, false);
                fn.StartNewCommand("csp_NotificationDeviceSmtpModify", true);
                fn.AddCommandParam("pObjectID", IfxType.Char, objId);
            }

            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 39)
            {
                fn.AddCommandParam("pActive", IfxType.Boolean, drSmtp["Active"].ToString());
            }
            else
            {
                fn.AddCommandParam("pActive", IfxType.Boolean, true);
            }
            fn.AddCommandParam("pDeviceName", IfxType.VarChar, drSmtp["DeviceName"].ToString());
            fn.AddCommandParam("pDisplayName", IfxType.VarChar, drSmtp["DisplayName"].ToString().QuerySafe());
            fn.AddCommandParam("pMaxBody", IfxType.Integer, drSmtp["MaxBody"].ToString());
            fn.AddCommandParam("pMaxSubject", IfxType.Integer, drSmtp["MaxSubject"].ToString());
            // Dashes are stripped from the stored phone number, so "12-34" is sent as "1234".
            fn.AddCommandParam("pPhoneNumber", IfxType.VarChar, drSmtp["PhoneNumber"].ToString().Replace("-", ""));
            fn.AddCommandParam("pSendCallerID", IfxType.Boolean, drSmtp["SendCallerID"].ToString());
            fn.AddCommandParam("pSendCount", IfxType.Boolean, drSmtp["SendCount"].ToString());
            fn.AddCommandParam("pSendPCALink", IfxType.Boolean, drSmtp["SendPCALink"].ToString());
            fn.AddCommandParam("pSMTPAddress", IfxType.LVarChar, drSmtp["SMTPAddress"].ToString());
            fn.AddCommandParam("pStaticText", IfxType.LVarChar, drSmtp["StaticText"].ToString());
            // Header and footer text are sent only when the backup is revision 42 or later and the
            // destination is at least version 8.0.3. Both conditions must hold.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev >= 42 &
                GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(8, 0, 3, 0, 0))
            {
                fn.AddCommandParam("pHeaderText", IfxType.LVarChar, drSmtp["HeaderText"].ToString());
                fn.AddCommandParam("pFooterText", IfxType.LVarChar, drSmtp["FooterText"].ToString());
            }

            // As with the other devices, the create path takes its id from the procedure's output,
            // and the modify path keeps the id found by the lookup.
            if (String.IsNullOrEmpty(objId)) { dbfr = fn.ExecuteProc(out objId, ""); }
            else { dbfr = fn.ExecuteProc(); }
            if (!dbfr.Successful)
            {
                Logger.Log("(error) executing proc in RestoreNotificationDevice_Smtp_Cxn:" + dbfr.ToString(),
                    true, true, false, false, false, false, false);
            }

            return objId;
        }
    }
}
