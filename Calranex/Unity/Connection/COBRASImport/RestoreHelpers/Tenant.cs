/*
 * Restores tenants from a directory backup into a target Connection server. TenantCreation reads
 * every tenant row from the backup database. For each row, CreateNewTenant reloads that row, asks
 * DoesTenantExistInConnection whether a tenant with the same alias already exists, and otherwise
 * runs the csp_TenantCreate procedure. The resulting id, whether existing or new, is written back
 * to the backup's Tenant.NewObjectId column as the mapping for the old ObjectId. State is shared
 * through statics in GlobalItems and DirectoryBackupDatabaseFunctions, and finding an existing
 * tenant also sets tenant and shared-mode globals.
 */
using System;
using System.Data;
using System.Linq;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    public class Tenant : IDisposable
    {

        #region variables
        public static Action<string, int, int> ObjectStatusUpdate; // status, currentCount, total
        private string _TenantAlias;
        private string _TenantDomain; 
        #endregion
        #region methods

        public Tenant(string pTenantAlias, string pTenantDomain)
        {
            this._TenantAlias = pTenantAlias;
            this._TenantDomain = pTenantDomain;
        }


        public void Dispose()
        {
        }

        public void TenantCreation()
        {
            Logger.LogMethodEntry("TenantCreation", this);
            Logger.Log("**** Tenant Creation ****");

            DataTable dTblObjectsToUpdate;
            // Every backup tenant is fetched with no filter; only ObjectId and Alias are used
            // here, because CreateNewTenant reads the full row again by id.
            DbFetchResult result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT Alias, TenantSmtpDomain,ObjectId FROM Tenant ", out dTblObjectsToUpdate);

            if (!result.Successful)
            {
                Logger.Log("(error) fetching lists from backup in TenantCreation on Tenant.cs:" + result.ToString(), isError: true);
                Logger.Log("Fatal error, exiting restore.");
                // A failed fetch is treated as fatal: it raises the shared cancel flag, the same
                // flag checked after each tenant below.
                GlobalItems.UserCancelationRequested = true;
                return;
            }

            if (dTblObjectsToUpdate.Rows.Count == 0)
            {
                Logger.Log("    No tenant selected for restore that need to be created as new");
                return;
            }

            int total = dTblObjectsToUpdate.Rows.Count;
            int count = 0;

            foreach (DataRow dRow in dTblObjectsToUpdate.Rows)
            {
                count += 1;

                // These statics record the object currently being restored; they are overwritten
                // on every row and keep the last row's values afterwards.
                DirectoryBackupDatabaseFunctions.CurrentObjectId = dRow["ObjectId"].ToString();
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";

                string alias = dRow["Alias"].ToString();

                string newObjectId;
                // newObjectId comes back as either the id of an existing tenant with the same
                // alias or the id returned by csp_TenantCreate; an empty value means neither was
                // obtained and no mapping is written.
                CreateNewTenant(dRow["ObjectId"].ToString (),alias, out newObjectId);

                if (string.IsNullOrEmpty(newObjectId))
                {
                    Logger.Log("(error) Tenant creation failed.");
                }
                else
                {
                    UpdateMappedObjectIdForTenant(dRow["ObjectId"].ToString(), newObjectId);
                    Logger.Log("    New Tenant objectid=" + newObjectId, skipWriteInGUILog: true);
                }

                // Cancellation is checked only after a tenant is processed, so the tenant in
                // progress always completes first.
                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }
            }
        }
        private void CreateNewTenant(string pMdbObjectId, string pDisplayName, out string pNewObjectId)
        {
            // Starts empty so that an early return after a failed lookup shows up as failure in
            // the caller's IsNullOrEmpty check.
            pNewObjectId = "";
            Logger.LogMethodEntry("CreateNewTenant", this);

            string newTenantAlias;

            ConnectionAdoNetDatabaseFunctions conn = GlobalItems.CurrentConnectionServer.DatabaseFunctions;

            DataTable dTblTenant;
            // Exactly one row must match the id; a failed query, a missing row or a duplicated
            // ObjectID is logged and the tenant is skipped.
            DbFetchResult result =  DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM Tenant WHERE ObjectID=?", out dTblTenant, true, pMdbObjectId);
            if (result.Successful == false ||  dTblTenant.Rows.Count != 1)
            {
                Logger.Log("(error) finding Tenant in CreateNewTenant on Tenant.cs:" + result.ToString());
                return;
            }
            DataRow dRow = dTblTenant.Rows[0];            

            //check if tenant already exist
            if (DoesTenantExistInConnection(dRow["Alias"].ToString(), out pNewObjectId, out newTenantAlias) == true)
            {
                // Here pNewObjectId already holds the existing tenant's id, so the caller maps the
                // backup tenant onto it instead of creating a duplicate.
                Logger.Log("  Tenant =" + dRow["Alias"] + "already exist in connection in CreateNewTenant()");
                return;
            }
            Logger.Log("    Creating CreateNewTenant=" + dRow["Alias"]);
            // Only the alias and SMTP domain from the backup row are passed in; the new id is read
            // back from the pObjectId output parameter.
            conn.StartNewCommand("csp_TenantCreate", true);
            conn.AddCommandParam("pAlias", IfxType.VarChar, dRow["alias"].ToString());
            conn.AddCommandParam("pSmtpDomain", IfxType.VarChar, dRow["TenantSmtpDomain"].ToString());
            result = conn.ExecuteProc(out pNewObjectId, "pObjectId", false);

            if (!result.Successful)
            {
                Logger.Log("(error) creating Tenant in CreateTenant on Tenant.cs:" + result.ToString());
            }
        }
        public static void UpdateMappedObjectIdForTenant(string pMdbObjectId, string pVmNewObjectid)
        {
            // Parameters bind in order: the new id fills NewObjectId and the backup id selects the
            // row. A failed update is only logged.
            if (DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE Tenant SET NewObjectId=? WHERE ObjectId=?", pVmNewObjectid, pMdbObjectId) == false)
            {
                Logger.Log("(error) updating newObjectID mapping in UpdateMappedObjectIdForTenant on Tenant.cs");
            }
        }

        public bool DoesTenantExistInConnection(string pTenantName, out string pObjectId, out string pTenantDomain)
        {
            pObjectId = "";
            pTenantDomain = "";
            // The query depends on the server version. Before 10.5 it returns attributeobjectid,
            // from 10.5 it returns mediaswitchobjectid, and from 10.5.2 the attributetype=0 filter
            // is dropped. The checks run in ascending order, so the last one that passes wins; for
            // example, 10.5.2 passes both and keeps the third query.
            string strSql = "SELECT ObjectId, smtpdomain, attributeobjectid FROM vw_Tenant WHERE fn_tolower(alias)=? AND attributetype=0";
            if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10,5,0,0,0))
            {
                strSql = "SELECT ObjectId, smtpdomain, mediaswitchobjectid FROM vw_Tenant WHERE fn_tolower(alias)=? AND attributetype=0";
            }
            if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0))
            {
                strSql = "SELECT ObjectId, smtpdomain, mediaswitchobjectid FROM vw_Tenant WHERE fn_tolower(alias)=?";
            }
            DataTable dt;
            // Both sides are lower-cased, so a backup alias "Sales" matches "SALES" on the server.
            var result = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSql, out dt, false, pTenantName.ToLower());
            if (result.Successful == false)
            {
                Logger.Log("(error) in DoesTenantExistInConnection on Tenant.cs: " + result.ToString());
                return false;
            }
            // Outside tenant-to-standalone mode, an empty result means there is no tenant to
            // reuse.
            if ((GlobalItems.RestoreMode != COBRASRestoreType.TenantModeBackupToStandalone) & dt.Rows.Count < 1)
            {
                Logger.Log($"(warning) no tenant exist in target Connection server with alias: {pTenantName}.");
                return false;
            }
            if (dt.Rows.Count == 1)
            {
                DataRow dRow = dt.Rows[0];
                pObjectId = dRow["ObjectId"].ToString();
                pTenantDomain = dRow["smtpdomain"].ToString();
                // attributeobjectid is read only for versions from 10.0 up to but not including
                // 10.5, a range whose query selects that column.
                if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 0, 0, 0, 0) & !GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 0, 0, 0))
                {
                    GlobalItems.CurrentTenantPartitionObjectId = dRow["attributeobjectid"].ToString();
                }
                // A match also sets the current tenant globals, so this check has side effects
                // beyond its return value.
                GlobalItems.CurrentTenantObjectId = dRow["ObjectId"].ToString();
                // From 10.5, a non-empty media switch id marks the tenant as shared and records
                // that switch as the target.
                if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 0, 0, 0) && !string.IsNullOrEmpty(dRow["mediaswitchobjectid"].ToString()))
                {
                    GlobalItems.IsTenantInSharedMode = true;
                    GlobalItems.SharedTenantTargetMediaSwitchObjectId = dRow["mediaswitchobjectid"].ToString();
                }
                return true;
            }else
            {
                Logger.Log($"(warning) more then one tenant exist in target Connection server with alias: {pTenantName}.");
                return false;
            }
        }
        #endregion
        

    }
}
