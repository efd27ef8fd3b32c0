/*
 * Copies the single legacy license record stored in a COBRAS backup onto a Connection server, once
 * per host. RestoreLicenseData runs through a series of guards, and each one logs and returns when
 * it fails. They stop on a backup database revision below 33, a destination older than 9.0 build
 * 131, a failed or empty query, more than one row, a missing HostId, or a record already present
 * for that HostId. Only when all of them pass are the row's values sent to
 * csp_cuclegacylicenseinfocreate.
 */
using System;
using System.Data;
using System.Linq;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
     /// <summary>
     /// Stateless: every value is read from the backup or the destination server on each call.
     /// </summary>
     public static class LicensingData
    {
        public static void RestoreLicenseData()
        {
            Logger.LogMethodEntry("RestoreLicenseData","LicensingData");

            Logger.Log("**** Licensing Data Restore ****", true, true, false, false, false, false, false);

            // Backup without licensing revision stored in database
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev < 33)
            {
                Logger.Log("    Backup too old to contain license counts, skipping.", true, true, false, false, false, false, false);
                return;
            }

            if (!GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(9, 0, 0, 131))
            {
                Logger.Log("    Target Connection version is older than 9.0(b131) - no license data restore interfaces, skipping.", true, true, false, false, false, false, false);
                return;
            }

            DataTable licenseData;

            const string sql = "SELECT * FROM LicenseInfo";

            var success = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(sql, out licenseData);

            if (!success.Successful)
            {
                Logger.Log("(error) fetching lists from backup in RestoreLicenseData on LicensingData.cs:" + success, true, true, false, false, true, false, false);
                return;
            }

            if (licenseData.Rows.Count == 0)
            {
                Logger.Log("    No licensing information found in backup", true, true, false, false, false, false, false);
                return;
            }

            // Exactly one row is accepted; several rows are neither merged nor chosen between.
            if (licenseData.Rows.Count > 1)
            {
                Logger.Log("(error) more than one license count row found in backup in RestoreLicenseData - this is invalid, skipping license counts.", true, true, false, false, false, false, false);
                return;
            }

            var licRow = licenseData.Rows[0];
            // An empty HostId, which includes a DBNull column, stops the restore, because HostId
            // is also the key for the duplicate check below.
            if (licRow["HostId"].ToString().Length == 0)
            {
                Logger.Log("    Backup license data does not contain a hostId value - skipping license restore", true, true, false, false, false, false, false);
                return;
            }

            // Prevents a second record for a host that is already present, so running the restore
            // again adds nothing.
            if (IsLicenseDataPresentForHostId(licRow["HostId"].ToString()))
            {
                Logger.Log("    License data already present in Connection for hostId=" + licRow["HostId"].ToString(), true, true, false, false, false, false, false);
                return;
            }

            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            db.StartNewCommand("csp_cuclegacylicenseinfocreate");
            db.AddCommandParam("pLegacyNodeHostId", IfxType.VarChar, licRow["HostId"].ToString());
            db.AddCommandParam("pMacAddress", IfxType.VarChar, licRow["MAC"].ToString());
            db.AddCommandParam("pServerName", IfxType.VarChar, licRow["ServerName"].ToString());
            db.AddCommandParam("pVersion", IfxType.VarChar, licRow["Version"].ToString());
            // A ProductType of 0 is sent as Unity, and any other value is sent as CUC.
            if (licRow["ProductType"].ToString().ToInt() == 0)
            {
                db.AddCommandParam("pProductType", IfxType.VarChar, "Unity");
            }
            else
            {
                db.AddCommandParam("pProductType", IfxType.VarChar, "CUC");
            }
            db.AddCommandParam("pPrimaryLocationObjectID", IfxType.Char, licRow["PrimaryLocationObjectID"].ToString().RemoveBraces());
            // Counts are passed as column text and typed as Integer on the command.
            db.AddCommandParam("pLicSubscribersMax", IfxType.Integer, licRow["LicSubscribersMax"].ToString());
            db.AddCommandParam("pLicSubscribersUsed", IfxType.Integer, licRow["LicSubscribersUsed"].ToString());
            db.AddCommandParam("pLicUnityVoiceRecSessionsMax", IfxType.Integer, licRow["LicUnityVoiceRecSessionsMax"].ToString());
            db.AddCommandParam("pSpeechViewProMax", IfxType.Integer, licRow["SpeechViewProMax"].ToString());
            db.AddCommandParam("pSpeechViewProUsed", IfxType.Integer, licRow["SpeechViewProUsed"].ToString());
            db.AddCommandParam("pSpeechViewStandardMax", IfxType.Integer, licRow["SpeechViewStandardMax"].ToString());
            db.AddCommandParam("pSpeechViewStandardUsed", IfxType.Integer, licRow["SpeechViewStandardUsed"].ToString());
            // A failed call is only logged and not retried.
            success = db.ExecuteProc();

            if (!success.Successful)
            {
                Logger.Log("(error) executing proc in RestoreLicenseData on LicensingData.cs:" + success, true, true, false, false, false, false, false);
            }
        }

        /// <summary>
        /// Compares host ids regardless of case: the stored value goes through fn_tolower and the
        /// argument through ToLower, so "ABC1" matches "abc1". Any non-zero count returns true.
        /// </summary>
        static bool IsLicenseDataPresentForHostId(string pHostId)
        {
            var sql = "SELECT COUNT(*) FROM vw_cucLegacyLicenseInfo WHERE fn_tolower(LegacyNodeHostId)=?";
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            return (db.GetCount(sql, pHostId.ToLower()) == 0) ? false : true;
        }

    }
}
