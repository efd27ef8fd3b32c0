/*
 * Copies alternate first and last name pairs from the backup database to the destination server
 * for subscribers marked Selected in the backup. It reads the joined rows once, maps each
 * backed-up global user ObjectId to its new ObjectId, skips pairs the destination already has, and
 * creates the rest with the csp_alternatenamecreate procedure. A failed fetch or an empty result
 * ends the restore early, while a problem with one row is logged and the loop moves on.
 */
using System;
using System.Data;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers {
    public static class AlternateNames {
        /// <summary>
        /// Restore the alternate names to the previously restored subscribers
        /// </summary>
        public static void RestoreAlternateNames() {
            Utility.Logger.LogMethodEntry(nameof(RestoreAlternateNames), nameof(AlternateNames));

            Utility.Logger.Log("**** Alternate Name Restore ****");

            DataTable tObjects;
            // The inner join keeps only names whose GlobalUserObjectId matches a selected
            // subscriber, and it brings in the alias so the log can name that subscriber.
            DbFetchResult db = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(
                "SELECT CUC_AlternateNames.*, subscribers.alias FROM CUC_AlternateNames INNER JOIN Subscribers ON Subscribers.ObjectId=CUC_AlternateNames.GlobalUserObjectId WHERE Subscribers.Selected=TRUE",
                out tObjects, false);

            // If the fetch fails, the error is logged and nothing is written to the destination.
            if (!db.Successful) {
                Utility.Logger.Log(
                    "(error) fetching lists from backup in RestoreAlternateNames on AlternateNames.cs:" +
                    db, true, true, false, false, true);
                return;
            }
            
            if (tObjects.Rows.Count == 0) {
                Utility.Logger.Log("    No alternate names that need to be created");
                return;
            }

            Utility.Logger.Log($"    Restoring {tObjects.Rows.Count} subscriber alternate names.");

            // One connection object serves both the duplicate count and the procedure call for
            // every row.
            ConnectionAdoNetDatabaseFunctions aCon = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            foreach (DataRow row in tObjects.Rows) {
                Utility.Logger.Log($"    Adding alternate name for subscriber alias={row["Alias"]}: {row["FirstName"]} {row["LastName"]}");
                string newUserObjectId;
                // Backed-up ObjectIds are not valid on the destination, so a row whose user has no
                // mapping has no target and is skipped.
                if (!DirectoryBackupDatabaseFunctions.GetNewObjectId(row["GlobalUserObjectId"].ToString(), Utility.UnityObjectType.GlobalUser, out newUserObjectId)) {
                    Utility.Logger.Log(
                        "(warning) could not find mapped user in database in RestoreAlternateNames using ObjectId=" +
                        row["GlobalUserObjectId"]);
                    continue;
                }

                // Check to see that this name pair hasn't already been added
                int lCount = aCon.GetCount("SELECT COUNT(*) FROM vw_AlternateName WHERE UserObjectId=? AND FirstName= ? and LastName= ?", newUserObjectId, row["FirstName"].ToString(), row["LastName"].ToString());

                // This makes a rerun harmless: if the destination user already has the pair
                // Ann/Lee, the count is 1 and that row is skipped.
                if (lCount > 0) {
                    Utility.Logger.Log("(info) alternate name pair already in database for user, skipping.");
                    continue;
                }

                //declare a procedure
                aCon.StartNewCommand("csp_alternatenamecreate", true);
                aCon.AddCommandParam("pGlobalUserObjectId", IBM.Data.Informix.IfxType.Char, newUserObjectId);
                aCon.AddCommandParam("pFirstName", IBM.Data.Informix.IfxType.VarChar, row["FirstName"].ToString());
                aCon.AddCommandParam("pLastName", IBM.Data.Informix.IfxType.VarChar, row["LastName"].ToString());
                //Execute the procedure
                string alternateNameObjectId;
                db = aCon.ExecuteProc(out alternateNameObjectId);

                // An unsuccessful result and an empty returned ObjectId both count as not added;
                // the loop then goes on to the next row.
                if (!db.Successful || string.IsNullOrEmpty(alternateNameObjectId)) {
                    if (System.Diagnostics.Debugger.IsAttached) {
                        System.Diagnostics.Debugger.Break();
                    }
                    Utility.Logger.Log("        Alternate name not added - duplicate entry");
                }

                // Cancellation is checked after each row, so the row in progress finishes first
                // and names added earlier stay in place.
                if (GlobalItems.UserCancelationRequested) {
                    return;
                }
            }
        }
    }
}
