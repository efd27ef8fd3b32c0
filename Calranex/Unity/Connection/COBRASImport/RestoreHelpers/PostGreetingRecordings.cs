/*
 * Creates post-greeting recordings on the destination server from the rows selected in the backup
 * database, and queues each one's per-language recordings on a shared RecordedStreams for later
 * upload. For each row RestorePostGreetingRecordings picks a target id from the conflict page's
 * overwrite mappings or the row's stored mapped id, creates the object through a stored procedure
 * when no usable id exists, writes the new id back to the backup, and then queues one stream per
 * language. Progress and the current object are published through static fields as each row is
 * handled.
 */
using System;
using System.Data;
using System.Linq;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// Restores the selected post-greeting recordings: creates each one that has no mapped id yet,
    /// records the new id in the backup and queues its recordings (one per language) for upload.
    /// </summary>
    public class PostGreetingRecordings : IDisposable
    {
        /// <summary>
        /// Static and shared by all instances; each constructor call replaces it.
        /// </summary>
        public static Action<string, int, int> ObjectStatusUpdate;
        private readonly RecordedStreams _recordedStreams;

        public PostGreetingRecordings(Action<string, int, int> pObjectStatusUpdate, RecordedStreams pRecordedStreams)
        {
            // Both arguments are required; a null one throws before any field is set.
            if (pObjectStatusUpdate == null)
            {
                throw new ArgumentException("Null ObjectStatusUpdate action passed to PostGreetingRecordings constructor");
            }

            if (pRecordedStreams == null)
            {
                throw new ArgumentException("Null RecordedStreams instance passed to PostGreetingRecordings constructor");
            }

            ObjectStatusUpdate = pObjectStatusUpdate;
            _recordedStreams = pRecordedStreams;
        }

        public void Dispose()
        {
        }

        public void RestorePostGreetingRecordings()
        {
            Logger.LogMethodEntry("RestorePostGreetingRecordings", this);
            Logger.Log("**** Restoring Post Greeting Recordings ****", true, true);
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.PostGreetingRecording;

            DataTable recordings;
            var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(
                "SELECT ObjectId, DisplayName, NewObjectId FROM CUC_PostGreetingRecording WHERE Selected=TRUE", out recordings);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching post greeting recordings from backup in RestorePostGreetingRecordings on PostGreetingRecordings.cs:" + result, true, true, false, false, true);
                return;
            }

            // An empty selection logs and returns without queuing anything.
            if (recordings.Rows.Count == 0)
            {
                Logger.Log("    No post greeting recordings selected for restore", true, true);
                return;
            }

            // The server recordings chosen on the conflict page to be overwritten, by backup id.
            var overwrites = FormConflictResolutionPostGreetingRecordings.Default.GetMappings().Where(m => m.NewObjectId.Length > 0)
                .ToDictionary(m => m.OldObjectId, m => m.NewObjectId, StringComparer.OrdinalIgnoreCase);
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            // Incremented before the callback, so reports are 1-based: the first of 3 rows reports
            // (name, 1, 3); rows that later fail are counted too.
            var processed = 0;
            foreach (var row in recordings.Rows.Cast<DataRow>())
            {
                processed++;
                var mdbObjectId = row["ObjectId"].ToString();
                var displayName = row["DisplayName"].ToString();
                DirectoryBackupDatabaseFunctions.CurrentObjectId = mdbObjectId;
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";
                ObjectStatusUpdate(displayName, processed, recordings.Rows.Count);

                // A recording mapped to an existing one on the conflict page is updated in place.
                string newObjectId;
                // An overwrite mapping from the conflict page wins over the id stored in the
                // backup row.
                if (!overwrites.TryGetValue(mdbObjectId, out newObjectId)) newObjectId = row["NewObjectId"].ToString();
                // An id shorter than 10 characters, empty included, counts as unmapped and
                // triggers creation; a full-length id skips creation and only queues the
                // recordings.
                if (newObjectId.Length < 10)
                {
                    Logger.Log("    Creating post greeting recording=" + displayName, true, true);
                    db.StartNewCommand("csp_postgreetingrecordingcreate");
                    db.AddCommandParam("pDisplayName", IfxType.VarChar, displayName);
                    // The tenant is passed only for the two tenant restore modes, and only when
                    // the connected server's version is at least 10.5.2.
                    if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                        && GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0))
                    {
                        db.AddCommandParam("pTenantObjectId", IfxType.Char, GlobalItems.CurrentTenantObjectId);
                    }
                    // The new id comes back through the pObjectId output; on failure the row is
                    // skipped, its recordings included.
                    result = db.ExecuteProc(out newObjectId, "pObjectId", false);
                    if (!result.Successful || string.IsNullOrEmpty(newObjectId))
                    {
                        Logger.Log("(error) creating post greeting recording in RestorePostGreetingRecordings on PostGreetingRecordings.cs:" + result, true, true);
                        continue;
                    }

                    // A failed write-back is only logged; the recordings are still queued under
                    // the new id.
                    if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CUC_PostGreetingRecording SET NewObjectId=? WHERE ObjectId=?", newObjectId, mdbObjectId))
                    {
                        Logger.Log("(error) updating newObjectID mapping in RestorePostGreetingRecordings on PostGreetingRecordings.cs", true, true);
                    }
                }

                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Recordings";
                DataTable streams;
                result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(
                    "SELECT LanguageCode FROM CUC_PostGreetingRecordingStreams WHERE PostGreetingRecordingObjectId=?", out streams, false, mdbObjectId);
                if (!result.Successful)
                {
                    Logger.Log("(error) fetching recordings in RestorePostGreetingRecordings on PostGreetingRecordings.cs:" + result, true, true);
                    continue;
                }

                foreach (var stream in streams.Rows.Cast<DataRow>())
                {
                    // The query is stored as text for the queue to run later, so quotes in the
                    // object id are doubled ("O'x" becomes 'O''x') and the language code is forced
                    // to an integer.
                    var query = string.Format("SELECT Stream as StreamFile FROM CUC_PostGreetingRecordingStreams WHERE PostGreetingRecordingObjectId='{0}' AND LanguageCode={1}",
                                              mdbObjectId.Replace("'", "''"), stream["LanguageCode"].ToString().ToInt());
                    // Queued against the target id, so the upload lands on the created or
                    // overwritten recording for that language.
                    _recordedStreams.AddStreamToProcessingQueue(StreamObjectType.PostGreetingRecording, query, null, "Post Greeting Recording:" + displayName,
                                                                newObjectId, UnityObjectType.PostGreetingRecording, stream["LanguageCode"].ToString().ToInt(), "");
                }

                // Cancellation is checked only after a row's recordings are all queued, so a row
                // is never half queued; the remaining rows are skipped.
                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }
            }
        }
    }
}
