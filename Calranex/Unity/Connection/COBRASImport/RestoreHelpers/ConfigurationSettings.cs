/*
 * Restores configuration setting values from a backup onto the destination server. RestoreSettings
 * sets the shared object type on DirectoryBackupDatabaseFunctions, checks the list and passes each
 * setting to RestoreSetting. RestoreSetting looks the setting up by full name in the destination's
 * vw_Configuration. It skips the setting if it is missing or already holds the backup value, and
 * otherwise writes the new value through csp_ConfigurationModify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calranex.Utility;
using System.Configuration;
using System.Data;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    public static class ConfigurationSettings
    {
        public static void RestoreSettings(List<ConfigurationSetting> pSettings)
        {
            // The shared object type is set before any logging, so it is already in place while
            // every setting in the list is restored.
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.ConfigurationSetting;
            Logger.LogMethodEntry("RestoreSetting", "ConfigurationSettings");

            Logger.Log("**** Configuration Setting Restore ****", true);

            // A null or empty list is logged as an error and returns without touching the
            // destination; nothing is thrown.
            if (pSettings == null || pSettings.Count == 0)
            {
                Logger.Log("(error) empty list of settings to restore passed to RestoreSettings on ConfigurationSettings", true);
                return; //empty list passed in, nothing to do
            }
            else
            {
                Logger.Log("    Configuration settings to restore:" + pSettings.Count, true);
                // Failures inside RestoreSetting are only logged, so one bad setting never stops
                // the loop over the rest.
                foreach(ConfigurationSetting setting in pSettings)
                {
                    ConfigurationSettings.RestoreSetting(setting);
                }
                Logger.Log("    Configuration settings restore complete", true);
            }
        }

        static private void RestoreSetting(ConfigurationSetting pSetting)
        {
            ConnectionAdoNetDatabaseFunctions connDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            DataTable pDt;
            // Only the first returned row is used, even if several rows share the full name.
            DbFetchResult response = connDb.FillDataTableBlocking("SELECT ObjectID, Value from vw_Configuration WHERE FullName=?",
                out pDt, false, pSetting.FullName.QuerySafe());

            // A failed query or an empty result logs an error and skips just this setting.
            if (!response.Successful || pDt.Rows.Count == 0)
            {
                Logger.Log("(error) fetching configuraiton setting in RestoreSetting on ConfigurationSettings for query:" + 
                    "SELECT ObjectID, Value from vw_Configuration WHERE FullName=?, " + 
                    string.Format("fullName={0},response={1}", pSetting.FullName, response), true);
                return;
            }

            string objId = pDt.Rows[0]["ObjectId"].ToString();
            string currentValue = pDt.Rows[0]["Value"].ToString();
            // An empty object id is treated as the setting being absent on the target.
            if (string.IsNullOrEmpty(objId))
            {
                Logger.Log("(warning) configuration setting not found in target server by full name=" + pSetting.FullName, true);
                return;
            }

            // no need to change anything
            if (currentValue.Equals(pSetting.Value))
            {
                Logger.Log("        Configuration setting value in backup matches restore:" + pSetting, true);
                return;
            }
            // This is reached only when string.Equals, which is ordinal and case-sensitive, finds
            // a difference, so a current "true" and a backup "True" still trigger an update.
            connDb.StartNewCommand("csp_ConfigurationModify", true);
            connDb.AddCommandParam("pObjectId", IBM.Data.Informix.IfxType.Char, objId, false, true);
            connDb.AddCommandParam("pValue", IBM.Data.Informix.IfxType.LVarChar, pSetting.Value, false, false);
            response = connDb.ExecuteProc();
            // The outcome is only logged; the caller gets no result and nothing is retried.
            if (response.Successful)
            {
                Logger.Log(string.Format("        Updated configuration setting {0} to new value [{1}]", pSetting.FullName, pSetting.Value), true);
            }
            else
            {
                Logger.Log(string.Format("(warning) Failed updating configuration setting {0} to new value [{1}]", pSetting.FullName, pSetting.Value), true);
            }
        }
    }
}
