/*
 * Drives the two-pass restore shared by its subclasses. CreateNewObjects takes the selected backup
 * rows whose NewObjectId is shorter than 10 characters, creates each through csp_<name>create and
 * writes the returned id back to that backup row. UpdateObjects takes the selected rows whose
 * NewObjectId is longer than 10 and calls csp_<name>modify with that id. It then queues any voice
 * name and lets the subclass restore the objects it owns. The NewObjectId column links the passes,
 * so creation must run first. Subclasses supply the default partition and any extra procedure
 * parameters, while both passes share one rule for choosing the partition.
 */
using System;
using System.Data;
using System.Linq;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// The two passes the public distribution lists and directory handlers are restored in, like
    /// the call handlers and interviewers: the first pass creates the selected objects that have no
    /// mapped id yet and records the new id in the backup, the second applies their settings and
    /// voice names once everything they can point to exists.
    /// </summary>
    public abstract class TwoPassObjectRestore : IDisposable
    {
        /// <summary>
        /// Static, so every instance shares it and each constructor replaces it for all of them; it
        /// is called with the display name, the count processed so far and the total, for example
        /// ("Sales", 3, 12).
        /// </summary>
        public static Action<string, int, int> ObjectStatusUpdate;
        private readonly RecordedStreams _recordedStreams;
        private readonly string _table;
        private readonly string _kind;
        /// <summary>
        /// Spliced into the procedure names as csp_ + name + create or modify; for example,
        /// distributionlist gives csp_distributionlistcreate.
        /// </summary>
        private readonly string _procedureObject;
        private readonly UnityObjectType _objectType;

        /// <param name="pTable">The backup table, for example PublicDistributionLists</param>
        /// <param name="pKind">What the objects are called in the log, for example "distribution list"</param>
        /// <param name="pProcedureObject">The server's procedure name for them, for example distributionlist</param>
        protected TwoPassObjectRestore(Action<string, int, int> pObjectStatusUpdate, RecordedStreams pRecordedStreams,
                                       string pTable, string pKind, string pProcedureObject, UnityObjectType pObjectType)
        {
            // Both checks run before anything is assigned, so a constructor that throws leaves the
            // shared ObjectStatusUpdate unchanged.
            if (pObjectStatusUpdate == null)
            {
                throw new ArgumentException("Null ObjectStatusUpdate action passed to " + GetType().Name + " constructor");
            }

            if (pRecordedStreams == null)
            {
                throw new ArgumentException("Null RecordedStreams instance passed to " + GetType().Name + " constructor");
            }

            ObjectStatusUpdate = pObjectStatusUpdate;
            _recordedStreams = pRecordedStreams;
            _table = pTable;
            _kind = pKind;
            _procedureObject = pProcedureObject;
            _objectType = pObjectType;
        }

        public void Dispose()
        {
        }

        /// <summary>The partition new objects go to when the backup's is not mapped (the templates page's choice)</summary>
        protected abstract string DefaultPartitionObjectId { get; }

        /// <summary>Parameters of the create or modify procedure beyond name, extension and partition</summary>
        protected virtual void AddObjectParams(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow, bool pCreating)
        {
        }

        /// <summary>What the second pass does for an object after its settings, such as adding its members</summary>
        protected virtual void RestoreOwnedObjects(DataRow pRow)
        {
        }

        /// <summary>
        /// pNewObjectIdTest is appended after LEN(NewObjectId) in the WHERE clause. Returns null
        /// when the query fails, so callers can tell a failure (null) from an empty result (no
        /// rows).
        /// </summary>
        private DataTable FetchSelected(string pNewObjectIdTest, string pCaller)
        {
            DataTable rows;
            var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(
                "SELECT * FROM " + _table + " WHERE Selected=TRUE AND LEN(NewObjectId) " + pNewObjectIdTest, out rows);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching " + _kind + "s from backup in " + pCaller + " on " + GetType().Name + ".cs:" + result, true, true, false, false, true);
                return null;
            }
            return rows;
        }

        protected void CreateNewObjects(string pCaller)
        {
            Logger.LogMethodEntry(pCaller, this);
            Logger.Log("**** First Pass Creation of " + _kind + "s ****", true, true);
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = _objectType;

            // Rows with no server id yet; an empty NewObjectId has length 0 and qualifies.
            var rows = FetchSelected("< 10", pCaller);
            // Failing to read the backup here ends the whole restore by setting the cancel flag,
            // whereas the second pass only returns.
            if (rows == null)
            {
                Logger.Log("Fatal error, exiting restore.", true, true);
                GlobalItems.UserCancelationRequested = true;
                return;
            }

            if (rows.Rows.Count == 0)
            {
                Logger.Log("    No " + _kind + "s selected for restore that need to be created as new", true, true);
                return;
            }

            var processed = 0;
            foreach (var row in rows.Rows.Cast<DataRow>())
            {
                // Incremented before the status call, so the first row reports 1 of N.
                processed++;
                DirectoryBackupDatabaseFunctions.CurrentObjectId = row["ObjectId"].ToString();
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";
                ObjectStatusUpdate(row["DisplayName"].ToString(), processed, rows.Rows.Count);

                var newObjectId = CreateNewObject(row);
                // On failure nothing is written back, so the row keeps its short NewObjectId and
                // the second pass does not pick it up.
                if (string.IsNullOrEmpty(newObjectId))
                {
                    Logger.Log("(error) " + _kind + " creation failed.", true, true);
                }
                else if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE " + _table + " SET NewObjectId=? WHERE ObjectId=?", newObjectId, row["ObjectId"].ToString()))
                {
                    Logger.Log("(error) updating newObjectID mapping in " + pCaller + " on " + GetType().Name + ".cs", true, true);
                }
                else
                {
                    Logger.Log("    New " + _kind + " objectid=" + newObjectId, true, false);
                }

                // Cancellation is checked only after a row finishes, so the object in progress is
                // still created and mapped.
                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }
            }
        }

        private string CreateNewObject(DataRow pRow)
        {
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            Logger.Log("    Creating " + _kind + "=" + pRow["DisplayName"], true, true);

            db.StartNewCommand("csp_" + _procedureObject + "create");
            db.AddCommandParam("pDisplayName", IfxType.VarChar, pRow["DisplayName"].ToString());
            db.AddCommandParam("pDTMFAccessID", IfxType.VarChar, pRow["DTMFAccessId"].ToString());
            db.AddCommandParam("pLocationObjectId", IfxType.Char, db.PrimaryLocationObjectId);
            db.AddCommandParam("pPartitionObjectId", IfxType.Char, GetPartitionObjectId(pRow));
            // Subclass parameters follow the common four; pCreating is true, so creation-only
            // parameters such as the list alias are included.
            AddObjectParams(db, pRow, true);
            // The tenant id is sent only when both hold: the restore targets a tenant system, and
            // the server is at least version 10.5.2.
            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                && GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0))
            {
                db.AddCommandParam("pTenantObjectId", IfxType.Char, GlobalItems.CurrentTenantObjectId);
            }

            string newObjectId;
            // ExecuteProc returns the new object's id through newObjectId; a failed call returns
            // an empty string, which CreateNewObjects treats as a failure.
            var result = db.ExecuteProc(out newObjectId, "pObjectId", false);
            if (!result.Successful)
            {
                Logger.Log("(error) creating " + _kind + " in CreateNewObject on " + GetType().Name + ".cs:" + result, true, true);
                return "";
            }
            return newObjectId;
        }

        /// <summary>
        /// The partition chosen on the conflict page, else the mapped backup partition, else the
        /// default partition for new objects of this kind.
        /// </summary>
        private string GetPartitionObjectId(DataRow pRow)
        {
            // Example: a row with an empty NewPartitionObjectId whose PartitionObjectId
            // GetNewObjectId can map gets the mapped id; when neither applies, the subclass
            // default is used.
            if (!string.IsNullOrEmpty(pRow["NewPartitionObjectId"].ToString()))
            {
                return pRow["NewPartitionObjectId"].ToString();
            }

            string partitionObjectId;
            if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["PartitionObjectId"].ToString(), UnityObjectType.Partition, out partitionObjectId, false))
            {
                return partitionObjectId;
            }
            return DefaultPartitionObjectId;
        }

        protected void UpdateObjects(string pCaller)
        {
            Logger.LogMethodEntry(pCaller, this);
            Logger.Log("**** Second Pass " + _kind + " Modification Start ****", true, true);
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = _objectType;

            // Only rows whose recorded NewObjectId is longer than 10 characters are modified.
            var rows = FetchSelected("> 10", pCaller);
            // The failure was already logged in FetchSelected; this pass simply ends.
            if (rows == null)
            {
                return;
            }

            if (rows.Rows.Count == 0)
            {
                Logger.Log("    No " + _kind + "s that need to be modified included in the backup", true, true);
                return;
            }

            var processed = 0;
            foreach (var row in rows.Rows.Cast<DataRow>())
            {
                processed++;
                DirectoryBackupDatabaseFunctions.CurrentObjectId = row["ObjectId"].ToString();
                ObjectStatusUpdate(row["DisplayName"].ToString(), processed, rows.Rows.Count);

                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";
                // A failed modify is logged inside UpdateTopLevelData, but RestoreOwnedObjects
                // still runs for the row.
                UpdateTopLevelData(row);
                RestoreOwnedObjects(row);

                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }
            }
        }

        private void UpdateTopLevelData(DataRow pRow)
        {
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            var newObjectId = pRow["NewObjectId"].ToString();

            // Targets the server id recorded by the first pass and recomputes the partition with
            // the same rule used at creation.
            db.StartNewCommand("csp_" + _procedureObject + "modify");
            db.AddCommandParam("pObjectId", IfxType.Char, newObjectId);
            db.AddCommandParam("pDisplayName", IfxType.VarChar, pRow["DisplayName"].ToString());
            db.AddCommandParam("pDTMFAccessID", IfxType.VarChar, pRow["DTMFAccessId"].ToString());
            db.AddCommandParam("pPartitionObjectId", IfxType.Char, GetPartitionObjectId(pRow));
            // pCreating is false, so subclasses can leave out parameters that apply only at
            // creation.
            AddObjectParams(db, pRow, false);
            var result = db.ExecuteProc();
            if (!result.Successful)
            {
                Logger.Log("(error) updating " + _kind + " in UpdateTopLevelData on " + GetType().Name + ".cs:" + result, true, true);
            }

            // The queued query selects this row's VoiceName column by its backup ObjectId, while
            // newObjectId names the server object the stream belongs to.
            if (!string.IsNullOrEmpty(pRow["VoiceName"].ToString()))
            {
                Logger.Log("    Placing " + _kind + "'s voice name on queue for processing", true, true);
                // The id sits inside quotes in the SQL text, so single quotes are doubled: an
                // ObjectId a'b becomes 'a''b'.
                var query = string.Format("SELECT VoiceName as StreamFile FROM {0} WHERE ObjectId='{1}'", _table, pRow["ObjectId"].ToString().Replace("'", "''"));
                _recordedStreams.AddStreamToProcessingQueue(StreamObjectType.VoiceName, query, null, _kind + ":" + pRow["DisplayName"],
                                                            newObjectId, _objectType, 0, "");
            }
        }
    }
}
