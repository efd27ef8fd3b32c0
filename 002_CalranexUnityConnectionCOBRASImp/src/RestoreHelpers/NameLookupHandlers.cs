using System;
using System.Data;
using System.Linq;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// Restores directory (name lookup) handlers in two passes, like the call handlers and
    /// interviewers: the first pass creates the selected handlers that have no mapped id yet, the
    /// second applies their settings and points their exits at the restored or mapped handlers.
    /// </summary>
    public class NameLookupHandlers : IDisposable
    {
        public static Action<string, int, int> ObjectStatusUpdate;
        private readonly RecordedStreams _recordedStreams;

        public NameLookupHandlers(Action<string, int, int> pObjectStatusUpdate, RecordedStreams pRecordedStreams)
        {
            if (pObjectStatusUpdate == null)
            {
                throw new ArgumentException("Null ObjectStatusUpdate action passed to NameLookupHandlers constructor");
            }

            if (pRecordedStreams == null)
            {
                throw new ArgumentException("Null RecordedStreams instance passed to NameLookupHandlers constructor");
            }

            ObjectStatusUpdate = pObjectStatusUpdate;
            _recordedStreams = pRecordedStreams;
        }

        public void Dispose()
        {
        }

        public void FirstPassNameLookupHandlerCreation()
        {
            Logger.LogMethodEntry("FirstPassNameLookupHandlerCreation", this);
            Logger.Log("**** First Pass Creation of Directory Handlers ****", true, true);
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.NameLookupHandler;

            DataTable handlers;
            var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(
                "SELECT * FROM NameLookupHandlers WHERE Selected=TRUE AND LEN(NewObjectId) < 10", out handlers);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching directory handlers from backup in FirstPassNameLookupHandlerCreation on NameLookupHandlers.cs:" + result, true, true, false, false, true);
                Logger.Log("Fatal error, exiting restore.", true, true);
                GlobalItems.UserCancelationRequested = true;
                return;
            }

            if (handlers.Rows.Count == 0)
            {
                Logger.Log("    No directory handlers selected for restore that need to be created as new", true, true);
                return;
            }

            var processed = 0;
            foreach (var row in handlers.Rows.Cast<DataRow>())
            {
                processed++;
                DirectoryBackupDatabaseFunctions.CurrentObjectId = row["ObjectId"].ToString();
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";
                ObjectStatusUpdate(row["DisplayName"].ToString(), processed, handlers.Rows.Count);

                var newObjectId = CreateNewHandler(row);
                if (string.IsNullOrEmpty(newObjectId))
                {
                    Logger.Log("(error) directory handler creation failed.", true, true);
                }
                else if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE NameLookupHandlers SET NewObjectId=? WHERE ObjectId=?", newObjectId, row["ObjectId"].ToString()))
                {
                    Logger.Log("(error) updating newObjectID mapping in FirstPassNameLookupHandlerCreation on NameLookupHandlers.cs", true, true);
                }
                else
                {
                    Logger.Log("    New directory handler objectid=" + newObjectId, true, false);
                }

                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }
            }
        }

        private string CreateNewHandler(DataRow pRow)
        {
            Logger.LogMethodEntry("CreateNewHandler", this);
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            Logger.Log("    Creating directory handler=" + pRow["DisplayName"], true, true);

            db.StartNewCommand("csp_directoryhandlercreate");
            db.AddCommandParam("pDisplayName", IfxType.VarChar, pRow["DisplayName"].ToString());
            db.AddCommandParam("pDTMFAccessID", IfxType.VarChar, pRow["DTMFAccessId"].ToString());
            db.AddCommandParam("pLocationObjectId", IfxType.Char, db.PrimaryLocationObjectId);
            db.AddCommandParam("pPartitionObjectId", IfxType.Char, GetPartitionObjectId(pRow));
            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                && GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0))
            {
                db.AddCommandParam("pTenantObjectId", IfxType.Char, GlobalItems.CurrentTenantObjectId);
            }

            string newObjectId;
            var result = db.ExecuteProc(out newObjectId, "pObjectId", false);
            if (!result.Successful)
            {
                Logger.Log("(error) creating directory handler in CreateNewHandler on NameLookupHandlers.cs:" + result, true, true);
                return "";
            }
            return newObjectId;
        }

        /// <summary>
        /// The partition chosen on the conflict page, else the mapped backup partition, else the
        /// default partition for new directory handlers on the templates page.
        /// </summary>
        private static string GetPartitionObjectId(DataRow pRow)
        {
            if (!string.IsNullOrEmpty(pRow["NewPartitionObjectId"].ToString()))
            {
                return pRow["NewPartitionObjectId"].ToString();
            }

            string partitionObjectId;
            if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["PartitionObjectId"].ToString(), UnityObjectType.Partition, out partitionObjectId, false))
            {
                return partitionObjectId;
            }
            return FormChooseTemplates.Default.GetDirectoryHandlerPartitionObjectId;
        }

        public void SecondPassNameLookupHandlerModification()
        {
            Logger.LogMethodEntry("SecondPassNameLookupHandlerModification", this);
            Logger.Log("**** Second Pass Directory Handler Modification Start ****", true, true);
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.NameLookupHandler;

            DataTable handlers;
            var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(
                "SELECT * FROM NameLookupHandlers WHERE Selected=TRUE AND LEN(NewObjectId) > 10", out handlers);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching data in SecondPassNameLookupHandlerModification on NameLookupHandlers.cs:" + result, true, true);
                return;
            }

            if (handlers.Rows.Count == 0)
            {
                Logger.Log("    No directory handlers that need to be modified included in the backup", true, true);
                return;
            }

            var processed = 0;
            foreach (var row in handlers.Rows.Cast<DataRow>())
            {
                processed++;
                DirectoryBackupDatabaseFunctions.CurrentObjectId = row["ObjectId"].ToString();
                ObjectStatusUpdate(row["DisplayName"].ToString(), processed, handlers.Rows.Count);

                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";
                UpdateTopLevelHandlerData(row);

                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }
            }
        }

        private void UpdateTopLevelHandlerData(DataRow pRow)
        {
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            var newObjectId = pRow["NewObjectId"].ToString();

            db.StartNewCommand("csp_directoryhandlermodify");
            db.AddCommandParam("pObjectId", IfxType.Char, newObjectId);
            db.AddCommandParam("pDisplayName", IfxType.VarChar, pRow["DisplayName"].ToString());
            db.AddCommandParam("pDTMFAccessID", IfxType.VarChar, pRow["DTMFAccessId"].ToString());
            db.AddCommandParam("pPartitionObjectId", IfxType.Char, GetPartitionObjectId(pRow));
            AddExitDestinationParams(db, pRow);
            var result = db.ExecuteProc();
            if (!result.Successful)
            {
                Logger.Log("(error) updating directory handler in UpdateTopLevelHandlerData on NameLookupHandlers.cs:" + result, true, true);
            }

            if (!string.IsNullOrEmpty(pRow["VoiceName"].ToString()))
            {
                Logger.Log("    Placing directory handler's voice name on queue for processing", true, true);
                var query = string.Format("SELECT VoiceName as StreamFile FROM NameLookupHandlers WHERE ObjectId='{0}'", pRow["ObjectId"].ToString().Replace("'", "''"));
                _recordedStreams.AddStreamToProcessingQueue(StreamObjectType.VoiceName, query, null, "Directory Handler:" + pRow["DisplayName"],
                                                            newObjectId, UnityObjectType.NameLookupHandler, 0, "");
            }
        }

        /// <summary>
        /// Where a caller goes on exit, no input, no selection and 0: the restored or mapped call
        /// handler, directory handler or interview handler. One that can't be found is logged and
        /// left as the server's default.
        /// </summary>
        private static void AddExitDestinationParams(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow)
        {
            foreach (var exit in new[] { "Exit", "NoInput", "NoSelection", "Zero" })
            {
                var mdbObjectId = pRow[exit + "ObjectId"].ToString();
                if (mdbObjectId.Length == 0)
                {
                    continue;
                }

                string newObjectId = "";
                if (new[] { UnityObjectType.CallHandler, UnityObjectType.NameLookupHandler, UnityObjectType.InterviewHandler }
                        .Any(type => DirectoryBackupDatabaseFunctions.GetNewObjectId(mdbObjectId, type, out newObjectId, false)))
                {
                    pDb.AddCommandParam("p" + exit + "_TargetHandlerObjectId", IfxType.Char, newObjectId);
                }
                else
                {
                    Logger.Log("(warning) could not resolve the " + exit + " destination of the directory handler - objectid=" + mdbObjectId, true, true);
                }
            }
        }
    }
}
