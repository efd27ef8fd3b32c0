/*
 * Copies custom conversation key mappings from the backup database to the destination server. The
 * constructor stores the list of objects. RestoreCustomKeyMaps turns each object id into a
 * conversation name, records it in shared state on DirectoryBackupDatabaseFunctions and calls
 * RestoreKeyMapByName. That method reads the backup rows for the conversation and first clears
 * every destination mapping for it through RemoveAllKeyMappingsForCustomConv. It then writes each
 * backup row's IsVoiced, KeyAssignment and OrderInMenu to the matching destination action through
 * csp_keyMapActionModify.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    public class CustomKeyMaps : IDisposable
    {
        /// <summary>
        /// This is assigned once by the constructor, which rejects null and empty lists, so it
        /// holds at least one entry afterwards.
        /// </summary>
        private List<ObjectDetails> _keyMapsToRestore = null;

        public CustomKeyMaps(List<ObjectDetails> pKeyMapsToRestore)
        {
            if (pKeyMapsToRestore == null || pKeyMapsToRestore.Count < 1)
                throw new ArgumentException("Empty list of key maps passed to CustomKeyMaps constructor");

            _keyMapsToRestore = pKeyMapsToRestore;
        }

        #region IDisposable Members

        /// <summary>
        /// Releases nothing; the class holds only the list reference.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion

        public void RestoreCustomKeyMaps()
        {
            Logger.Log("**** Restoring Custom Key Mappings ****", true);
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.CustomKeyMap;
            // The object id is cleared here, while the sub-object name is set per key inside the
            // loop.
            DirectoryBackupDatabaseFunctions.CurrentObjectId = "";

            foreach (ObjectDetails key in _keyMapsToRestore)
            {
                // Replace removes every '0' character, not only leading ones, so an object id
                // "0102" yields "submenu_alternate_custom12".
                string keyMapName = "submenu_alternate_custom" + key.ObjectId.Replace("0", "");
                
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = keyMapName;
                Logger.Log("    Restoring custom conv name=" + keyMapName, true);
                // The result only selects the log line, and the loop moves on to the next key
                // either way.
                if (this.RestoreKeyMapByName(keyMapName))
                    Logger.Log("    Conversation keys restored", true);
                else
                    Logger.Log("    Conversation key mappings failed to restore properly", true);
            }
        }

        private bool RestoreKeyMapByName(string pConvName)
        {
            Logger.LogMethodEntry("RestoreKeyMapByName", this);

            //find all key mappings for this conv name in source database
            DataTable dt;
            
            // Backup rows are read with an exact ConversationName match, whereas the destination
            // queries below compare lowercased names.
            DbFetchResult response = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM CUC_KeyMapAction WHERE ConversationName=?", out dt, false, pConvName);
            // Returning here happens before the clearing step, so a conversation with no backup
            // rows leaves its destination mappings untouched.
            if (!response.Successful || dt == null || dt.Rows.Count == 0)
            {
                Logger.Log("(error) fetching data in RestoreKeyMapByName in CustomKeyMaps.cs:" + response.ToString(), true);
                return false;
            }

            // first remove all key mappings for this key conversation
            if (!this.RemoveAllKeyMappingsForCustomConv(pConvName))
                return false;

            // add key mappings once done
            ConnectionAdoNetDatabaseFunctions dbConn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            // The loop runs only after clearing succeeded, and each backup row is matched to a
            // destination action by lowercased conversation name and ActionTag.
            foreach (DataRow r in dt.Rows)
            {
                //query for matching key map action object in destination database
                //using conv and actiontag
                string objectId = dbConn.GetSingleValueFromQuery("SELECT ObjectID, ActionTag FROM vw_KeyMapAction WHERE fn_tolower(ConversationName)=? AND ActionTag=?",
                    false, "", pConvName.ToLower(), r["ActionTag"].ToString());

                // A row with no destination match is skipped, while the remaining rows are still
                // processed.
                if (string.IsNullOrEmpty(objectId))
                {
                    Logger.Log(string.Format("(error) fetching ObjectID of key map for conversation name={0} and ActionTag={1} in RestoreKeyMapByName", pConvName, r["ActionTag"]), true);
                    continue;
                }
                dbConn.StartNewCommand("csp_keyMapActionModify", true);
                dbConn.AddCommandParam("pObjectId", IBM.Data.Informix.IfxType.Char, objectId, false, true);
                // Each column value is converted with ToString before being passed, whatever its
                // type in the backup table.
                dbConn.AddCommandParam("pIsVoiced", IBM.Data.Informix.IfxType.Boolean, r["IsVoiced"].ToString(), false, true);
                dbConn.AddCommandParam("pKeyAssignment", IBM.Data.Informix.IfxType.VarChar, r["KeyAssignment"].ToString(), false, true);
                dbConn.AddCommandParam("pOrderInMenu", IBM.Data.Informix.IfxType.Integer, r["OrderInMenu"].ToString(), false, true);

                response = dbConn.ExecuteProc();
                // A failed update is logged and the loop continues, so one bad row does not change
                // the method's result.
                if (!response.Successful)
                    Logger.Log("(error) executing proc in RestoreKeyMapByName on CustomKeyMap.cs:" + response.ToString(), true);
            }
            // True means the backup fetch and the clearing step worked; individual row updates may
            // still have failed.
            return true;
        }

        private bool RemoveAllKeyMappingsForCustomConv(string pConvName)
        {
            Logger.LogMethodEntry("RemoveAllKeyMappingsForCustomConv", this);
            ConnectionAdoNetDatabaseFunctions connectionDbConn= GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            string sqlFindObjectId = "SELECT ObjectID FROM vw_KeyMapAction WHERE fn_tolower(ConversationName)=?";
            
            DataTable dt;
            // The lowercased name is compared with fn_tolower(ConversationName), so case
            // differences between backup and destination do not prevent a match.
            DbFetchResult response = connectionDbConn.FillDataTableBlocking(sqlFindObjectId, out dt, false, pConvName.ToLower());
            if (!response.Successful || dt == null)
            {
                Logger.Log("(error) fetching data in Connection in RemoveAllKeyMappingsForCustomConv:" + response.ToString(), true);
                return false;
            }
            // Zero destination rows count as failure, so nothing is restored for a conversation
            // that does not exist on the target.
            if (dt.Rows.Count == 0)
            {
                Logger.Log("(error) no key mapping entries found in RemoveAllKeyMappingsForCustomConv for conv=" + pConvName, true);
                return false;
            }

            foreach (DataRow r in dt.Rows)
            {
                // Each row gets its own command before the procedure runs.
                connectionDbConn.StartNewCommand("csp_keyMapActionModify", true);
               
                connectionDbConn.AddCommandParam("pObjectID", IBM.Data.Informix.IfxType.Char, r[0].ToString(), false, true);

                //null values for the rest clear the custom key map
                connectionDbConn.AddCommandParam("pIsVoiced", IBM.Data.Informix.IfxType.Boolean, false);
                // A row is cleared by sending IsVoiced as false and KeyAssignment as the literal
                // string "NULL".
                connectionDbConn.AddCommandParam("pKeyAssignment", IBM.Data.Informix.IfxType.VarChar, "NULL", false, true);

                response = connectionDbConn.ExecuteProc();
                // The first failing update returns false and stops the loop, leaving earlier rows
                // already cleared and no backup values written back.
                if (!response.Successful)
                {
                    Logger.Log("(error) executing proc in RemoveAllKeyMappingsForCustomConv in CustomKeyMapps.cs:" + response.ToString(), true);
                    return false;
                }
            }
            return true;
        }
    }
}
