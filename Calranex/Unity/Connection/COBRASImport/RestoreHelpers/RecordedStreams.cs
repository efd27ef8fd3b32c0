/*
 * Restores recorded audio (greetings, voice names, post greeting recordings, name lookup handler
 * prompts and interview questions) from a backup into a connected server. Callers queue
 * StreamDetails work items with AddStreamToProcessingQueue, start one background consumer with
 * StartProcessingStreamsQueue, and call FinishedAddingNewStreamsToProcessingQueue so the consumer
 * can end once the queue drains. For each item, RestoreStream picks a type-specific method that
 * reads rows from the backup with the item's AccessSql. UnpackAndUploadStreamFile writes each
 * row's audio to a temporary WAV, optionally converts it, and uploads it; the restore method then
 * runs a stored procedure that attaches the uploaded file name to the owner object. Temporary file
 * names are kept in a concurrent queue shared by the producer-side helpers and the worker so they
 * can be deleted later. TerminateProcessingStreamsQueue and Dispose stop intake, discard pending
 * items and release the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Calranex.Utility;
using IBM.Data.Informix;

using Logger = Calranex.Utility.Logger;
using System.Windows.Forms;
using System.Diagnostics;


namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// Owns one producer/consumer queue of stream work items plus the temporary files it creates;
    /// call TerminateProcessingStreamsQueue or Dispose to stop it, after which the adding, starting
    /// and counting methods turn into no-ops.
    /// </summary>
    public class RecordedStreams : IDisposable
    {
        /// <summary>
        /// Unbounded FIFO work queue shared between the caller that adds items and the background
        /// task that takes them; CompleteAdding on it is what lets the consumer loop end.
        /// </summary>
        private readonly BlockingCollection<StreamDetails>
            _streamProcessingQueue = new BlockingCollection<StreamDetails>();

        /// <summary>
        /// Every temporary WAV path handed out by AllocateNewTemporaryFile, oldest first; a
        /// concurrent queue because files are allocated on the worker thread but may be cleared
        /// from the caller's thread by RemoveAllTemporaryFilesInQueue.
        /// </summary>
        private readonly ConcurrentQueue<string> _temporaryFilesAllocated;
        /// <summary>
        /// Token given to Task.Factory.StartNew; it only stops the task from starting if cancelled
        /// first, since Take is called without it, so a running consumer is ended through
        /// CompleteAdding instead.
        /// </summary>
        private readonly CancellationTokenSource _backgroundQueueTaskTokenSource = new CancellationTokenSource();
        private readonly ConnectionServer _connectionServer;
        /// <summary>
        /// May be null; when null, or when an item has no archive entry name, audio comes from the
        /// backup database blob instead of the archive.
        /// </summary>
        private FileArchiveHelper _fileArchiveHelper;
        /// <summary>
        /// Progress callback taking a description, the number already sent and the running total;
        /// never null after construction.
        /// </summary>
        private readonly Action<string, int, int> _objectStatusUpdate;
        /// <summary>
        /// Set once by Dispose or TerminateProcessingStreamsQueue and never cleared, so a
        /// terminated instance cannot be restarted.
        /// </summary>
        private bool _disposingStreamQueue;

        public string LastError { get; private set; }
        /// <summary>
        /// Snapshot of the queue length taken when processing starts; items added later are
        /// restored but not included in this figure.
        /// </summary>
        public int TotalStreamCount { get; private set; }
        /// <summary>
        /// Counts items that RestoreStream dispatched to a known handler, whether or not that
        /// handler's upload or stored procedure succeeded.
        /// </summary>
        public int TotalStreamsSentToServer { get; private set; }
        /// <summary>
        /// Also read inside the consumer's exception handler to decide whether pending items
        /// justify restarting the loop.
        /// </summary>
        public int StreamsYetToBeProcessed => _streamProcessingQueue.Count; //return the remaining items in the queue
        public Task StreamProcessingTask { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordedStreams"/> class
        /// </summary>
        public RecordedStreams(ConnectionServer pTargetConnectionServer, Action<string, int, int> pObjectStatusUpdate, FileArchiveHelper pArchiveHelper)
        {
            // Only a non-null server whose database connection is already Connected is accepted;
            // every restore relies on _connectionServer.DatabaseFunctions being usable.
            if (pTargetConnectionServer == null || pTargetConnectionServer.DatabaseConnectionStatus !=  ConnectionStatus.Connected)
            {
                throw new ArgumentException("Invalid ConnectionServer passed to RecordedStreamsTarget constructor");
            }

            _fileArchiveHelper = pArchiveHelper;

            // Falling back to LogStatusUpdate keeps _objectStatusUpdate non-null, so progress is
            // written to the log when the caller supplies no callback.
            if (pObjectStatusUpdate == null)
            {
                _objectStatusUpdate = LogStatusUpdate;
            }
            else
            {
                _objectStatusUpdate = pObjectStatusUpdate;
            }

            _connectionServer = pTargetConnectionServer;

            // Created here rather than at declaration, but before any method can allocate a
            // temporary file.
            _temporaryFilesAllocated = new ConcurrentQueue<string>();
        }

        /// <summary>
        /// Sets the stop flag, runs the same shutdown as TerminateProcessingStreamsQueue (cancel,
        /// complete, drain and dispose the queue), then disposes the queue and the token source; it
        /// does not wait for StreamProcessingTask to finish.
        /// </summary>
        public void Dispose()
        {
            _disposingStreamQueue = true;

            TerminateProcessingStreamsQueue();

            if (_streamProcessingQueue != null)
            {
                _streamProcessingQueue.Dispose();
            }

            if (_backgroundQueueTaskTokenSource != null)
            {
                _backgroundQueueTaskTokenSource.Dispose();
            }
        }

        /// <summary>
        /// Default progress sink; for example ("Greeting for Sales", 3, 10) logs "  Restoring
        /// stream:Greeting for Sales, stream 3 of 10".
        /// </summary>
        private void LogStatusUpdate(string pDescription, int pCurrentObject, int pTotalObjects)
        {
            Logger.Log(String.Format("  Restoring stream:{0}, stream {1} of {2}", pDescription, pCurrentObject, pTotalObjects));
        }

        /// <summary>
        /// Packs the arguments into a StreamDetails value and queues it; returns false without
        /// queuing when the instance is stopping or the item cannot be added within 2000 ms, true
        /// otherwise. pInterviewerQuestion only matters for interview handler questions, and
        /// pStreamFileNameInZip only for greetings restored from an archive.
        /// </summary>
        public bool AddStreamToProcessingQueue(StreamObjectType pStreamType,
            string pAccessSql,
            string pGreetingType,
            string pStreamOwnerDescription,
            string pStreamOwnerCxnObjectId,
            UnityObjectType pStreamOwnerType,
            int pLanguage,
            string pStreamFileNameInZip,
            int pInterviewerQuestion = 0)
        {
            Logger.LogMethodEntry();

            // Once termination has begun the queue may be completed or disposed, so new items are
            // refused here instead of touching it.
            if (_disposingStreamQueue)
            {
                return false; // if disposing, dont convert the stream to the server
            }

            StreamDetails newStreamDetails =
                new StreamDetails()
                {
                    AccessSql = pAccessSql,
                    StreamOwnerDescription = pStreamOwnerDescription,
                    StreamOwnerObjectId = pStreamOwnerCxnObjectId,
                    StreamOwnerType = pStreamOwnerType,
                    StreamType = pStreamType,
                    LanguageCode = pLanguage,
                    InterviewerQuestionNumber = pInterviewerQuestion,
                    ExternalGreetingArchiveStreamName = pStreamFileNameInZip
                };

            // A null greeting type becomes the Busy greeting constant, so every queued item
            // carries a non-null GreetingType for the greeting lookup and stored procedure.
            if (pGreetingType != null)
            {
                newStreamDetails.GreetingType = pGreetingType;
            }
            else
            {
                newStreamDetails.GreetingType = UnityGreetingType.Busy;
            }

            // TryAdd waits at most 2000 ms; a false result is logged and reported to the caller
            // rather than thrown.
            if (_streamProcessingQueue.TryAdd(newStreamDetails, 2000) == false)
            {
                Logger.Log("(error) adding new stream work item in AddStreamToProcessingQueue on RecordedStreamsTarget.cs",true,true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts a new thread to forward voice names for objects into the server when they arrive.
        /// </summary>
        public void StartProcessingStreamsQueue()
        {

            // Captured by the task's lambda, so restart attempts are counted across every pass of
            // the outer loop for the life of this task.
            int retryCount = 0;

            if (_disposingStreamQueue)
            {
                return;
            }

            // start a new thread using a TPL task in the TP to dequeue arriving queue items
            // and process them
            Logger.Log("    Processing streams - total count =" + _streamProcessingQueue.Count, true, true);

            // Only items queued before this call are counted here; items queued afterwards raise
            // the progress total but not this value.
            TotalStreamCount = _streamProcessingQueue.Count;

            StreamProcessingTask = Task.Factory.StartNew(() =>
            {
                // The outer loop exists only so the catch block can continue into a fresh pass of
                // the inner loop; every path that does not continue reaches the break below and
                // ends the task.
                while (true)
                {
                    try
                    {
                        // Take blocks while the queue is empty but adding is still open, and
                        // throws InvalidOperationException once the queue has been completed and
                        // emptied, which is the normal way out of this loop.
                        while (_streamProcessingQueue.Count > 0 || _streamProcessingQueue.IsAddingCompleted == false)
                        {
                            RestoreStream(_streamProcessingQueue.Take());
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // we don't care - it means the source has indicated that it has terminated adding messages to the queue
                        // and the queue has been emptied
                        // or it may mean that the source has terminated adding new entries - lets check if the task
                        // was probably enqueued (with the cobras export process) before it was cancelled
                        // if so, retry processing some
                        if (StreamsYetToBeProcessed > 0)
                        {
                            Logger.Log("(warning) Streams queue processing threw IOE with streams pending still", true,true);
                            if (++retryCount > 10)
                            {
                                Logger.Log("(error) too many stream retry counts - exiting stream restore process.", true, true);
                            }
                            else
                            {
                                Logger.Log("restarting stream restore process, count=" + retryCount);
                                continue;
                            }
                        }

                        Logger.Log("    Streams queue processing is complete", true, false);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("(error) in StartProcessingStreamsQueue:"+ ex, true, true);

                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }
                    }
                    break;
                }
                Logger.LogMethodExit();
            }, 
            _backgroundQueueTaskTokenSource.Token);
        }

        /// <summary>
        /// Stops intake and discards any work not yet taken, then disposes the queue. It does not
        /// wait for the background task, so an item already inside RestoreStream can still be
        /// running when this returns.
        /// </summary>
        public void TerminateProcessingStreamsQueue()
        {
            Logger.Log("Terminating stream processing thread...", true, true);

            // Setting the flag first makes AddStreamToProcessingQueue, StartProcessingStreamsQueue
            // and StreamsInProcessorQueue back off before the queue is completed and disposed
            // below.
            _disposingStreamQueue = true;

            // Cancellation is requested only if a task was started; it cannot interrupt a Take
            // already in progress, which CompleteAdding handles instead.
            if (StreamProcessingTask != null)
            {
                if (_backgroundQueueTaskTokenSource != null)
                {
                    _backgroundQueueTaskTokenSource.Cancel();
                }
            }

            if (_streamProcessingQueue != null)
            {
                // A second call, for example Dispose after an explicit
                // TerminateProcessingStreamsQueue, finds the queue already disposed;
                // CompleteAdding then throws and the method returns early without draining again.
                try
                {
                    _streamProcessingQueue.CompleteAdding();
                }
                catch (Exception ex)
                {
                    Logger.Log("[debug] disposing stream queue - object already disposed:" + ex, true, true, false,
                        true);
                    return;
                }
                Logger.Log("Streams left to be processed at termination time=" + _streamProcessingQueue.Count, true, true);

                // Pending items are removed and dropped so the consumer sees an empty, completed
                // queue and leaves its loop; none of these items are restored.
                while (_streamProcessingQueue.Count > 0)
                {
                    StreamDetails dummy;
                    _streamProcessingQueue.TryTake(out dummy);
                }

                _streamProcessingQueue.Dispose();
            }
        }

        /// <summary>
        /// Signals that no more items will arrive, so the consumer ends once it has taken
        /// everything queued; must be called after the last AddStreamToProcessingQueue or the
        /// consumer keeps waiting.
        /// </summary>
        public void FinishedAddingNewStreamsToProcessingQueue()
        {
            Logger.LogMethodEntry();
            if (_disposingStreamQueue)
            {
                return; // if disposing, dont convert the stream to the server
            }

            _streamProcessingQueue.CompleteAdding();
        }

        /// <summary>
        /// Returns the number of items still waiting, or 0 once termination has begun so a disposed
        /// queue is never read; RestoreStream uses it to build the progress total.
        /// </summary>
        public int StreamsInProcessorQueue()
        {
            Logger.LogMethodEntry();
            if (_disposingStreamQueue)
            {
                return 0;
            }

            return _streamProcessingQueue.Count;
        }
        #region Internal types

        /// <summary>
        /// One queued restore request. As a struct it is copied into and out of the queue, so
        /// changes to a taken value do not affect anything else.
        /// </summary>
        internal struct StreamDetails
        {
            internal StreamObjectType StreamType { get; set; }
            internal UnityObjectType StreamOwnerType { get; set; }
            internal string GreetingType { get; set; }
            internal int LanguageCode { get; set; }
            internal int InterviewerQuestionNumber { get; set; }
            internal string StreamOwnerDescription { get; set; }
            internal string StreamOwnerObjectId { get; set; }
            /// <summary>
            /// Query run against the backup database to fetch the row or rows holding this item's
            /// audio.
            /// </summary>
            internal string AccessSql { get; set; }

            /// <summary>
            /// Entry name inside the external archive; only greeting restores pass it on, and an
            /// empty value means the database blob is used.
            /// </summary>
            internal string ExternalGreetingArchiveStreamName { get; set; }

            /// <summary>
            /// Multi-line form used in debug and warning logs; greetings also show GreetingType and
            /// LanguageCode, which use format indexes 5 and 6 but are printed right after the
            /// stream type.
            /// </summary>
            public override string ToString()
            {
                if (this.StreamType == StreamObjectType.Greeting)
                {
                    return
                        string.Format(
                            "Stream details:\n\tStream type={0}\n\tGreetingType={5}\n\tLanguage={6}\n\tOwner type={1}\n\tOwner description={2}\n\tOwnerObjectId={3}\n\tAccessSQL={4}",
                            StreamType.ToString(),
                            StreamOwnerType.ToString(),
                            StreamOwnerDescription,
                            StreamOwnerObjectId,
                            AccessSql,
                            GreetingType,
                            LanguageCode);
                }

                return
                    string.Format(
                        "Stream details:\n\tStream type={0}\n\tOwner type={1}\n\tOwner description={2}\n\tOwnerObjectId={3}\n\tAccessSQL={4}",
                        StreamType.ToString(),
                        StreamOwnerType.ToString(),
                        StreamOwnerDescription,
                        StreamOwnerObjectId,
                        AccessSql);
            }

            /// <summary>
            /// Single-line form logged at the start of each restore; for a voice name it gives
            /// "Stream type=VoiceName, Owner description=..., Owner ObjectID=...", with greeting
            /// type and language added only for greetings.
            /// </summary>
            public string ToStringBrief()
            {
                if (this.StreamType == StreamObjectType.Greeting)
                {
                    return
                        string.Format(
                            "Stream type={0}, Greeting={1}, Language={2} Owner description={3}, Owner ObjectID={4}",
                            StreamType.ToString(),
                            GreetingType,
                            LanguageCode,
                            StreamOwnerDescription,
                            StreamOwnerObjectId);
                }

                return
                    string.Format(
                        "Stream type={0}, Owner description={1}, Owner ObjectID={2}",
                        StreamType.ToString(),
                        StreamOwnerDescription,
                        StreamOwnerObjectId);
            }
        }

        #endregion


        #region stream processing methods

        /// <summary>
        /// Runs on the background task for each item taken from the queue: reports progress,
        /// records the sub-object name on DirectoryBackupDatabaseFunctions, dispatches to the
        /// type-specific restore, then clears old temporary files and increments
        /// TotalStreamsSentToServer.
        /// </summary>
        internal void RestoreStream(StreamDetails pStreamDetails)
        {
            Logger.LogMethodEntry();
            Logger.Log("    Restoring media stream:" + pStreamDetails.ToStringBrief(), true, true);

            if (_objectStatusUpdate != null )
            {
                // Progress pair is (items already sent, items sent plus items still queued); for
                // example with 3 sent and 7 waiting the callback gets 3 and 10, so the total grows
                // if items are added during processing.
                _objectStatusUpdate(pStreamDetails.StreamType.ToString() + " for " + pStreamDetails.StreamOwnerDescription,
                    TotalStreamsSentToServer, TotalStreamsSentToServer + StreamsInProcessorQueue());
            }

            switch (pStreamDetails.StreamType)
            {
                case StreamObjectType.Greeting:
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Greeting stream";
                    RestoreGreetingStream(pStreamDetails);
                    break;

                case StreamObjectType.VoiceName:
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Voice name";
                    RestoreVoiceNameStream(pStreamDetails);
                    break;

                case StreamObjectType.PostGreetingRecording:
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Post greeting recording";
                    RestorePostGreetingRecordingStreams(pStreamDetails);
                    break;

                case StreamObjectType.NameLookupHandlerGreeting:
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Name lookup handler greeting";
                    RestoreNameLookupHandlerGreetingStream(pStreamDetails);
                    break;

                case StreamObjectType.InterviewHandlerQuestion:
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Interview handler question";
                    RestoreInterviewHandlerQuestionStream(pStreamDetails);
                    break;

                // An unknown stream type returns before temporary file cleanup and before
                // counting, so it does not increase TotalStreamsSentToServer.
                default:
                    Logger.Log(
                        "(error) invalid stream type encountered in RestoreStream on RecordedStreamsTarget.cs:" +
                        pStreamDetails.StreamType,true, true);
                    return;
            }

            // Runs after every handled item, even when the handler failed, so files left from
            // earlier items are retried each time.
            RemoveOldestTemporaryFilesInQueue();
            TotalStreamsSentToServer++;
            Logger.Log("STREAMS SENT TO SERVER=" + TotalStreamsSentToServer + " of " + TotalStreamCount);
        }

        /// <summary>
        /// Restores one post greeting recording per backup row: uploads the row's audio, then
        /// creates or modifies that owner's stream file record for the item's language. A failed
        /// upload skips only that row; a failed stored procedure is logged and the loop moves on.
        /// </summary>
        private void RestorePostGreetingRecordingStreams(StreamDetails pStreamDetails)
        {
            Logger.LogMethodEntry();
            OleDbDataReader storedStreamsInBackupDb;

            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataReader(pStreamDetails.AccessSql,
                out storedStreamsInBackupDb);

            if (fetchResult.Successful == false)
            {
                Logger.Log("(error) fetching streams from backup in RestorePostGreetingRecordingStreams:" + fetchResult, true, true);
                return;
            }

            // An empty result is only a warning; the item still counts as sent in RestoreStream.
            if (storedStreamsInBackupDb.HasRows == false)
            {
                Logger.Log("(warning) no streams found in backup in RestorePostGreetingRecordingStreams for StreamDetails=" +
                    pStreamDetails, true, true);
                return;
            }

            Logger.Log("[debug] restoring stream with details=" + pStreamDetails, true, true, false, true);

            while (storedStreamsInBackupDb.Read())
            {
                Logger.Log("[debug] restoring post greeting recording stream with language code=" + pStreamDetails.LanguageCode, true, true, false, true);

                string wavFileName;
                if (UnpackAndUploadStreamFile(storedStreamsInBackupDb, out wavFileName) == false)
                {
                    Logger.Log("(error) restoring stream file to WAV file in RestorePostGreetingRecordingStreams on RecordedStreamsTarget.cs:" +
                        pStreamDetails, true, true);
                    continue;
                }

                // A language missing on the target does not stop the restore; the owner's backup
                // object id is looked up and recorded on DirectoryBackupDatabaseFunctions along
                // with the owner type, and a warning is logged, then the stream is still written.
                if (!GlobalItems.DestinationConnectionServer.IsLanguageInstalled(pStreamDetails.LanguageCode))
                {
                    string ownerGuid;
                    DirectoryBackupDatabaseFunctions.GetOldObjectId(pStreamDetails.StreamOwnerObjectId,
                        pStreamDetails.StreamOwnerType, out ownerGuid);

                    DirectoryBackupDatabaseFunctions.CurrentObjectId = ownerGuid;
                    DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = pStreamDetails.StreamOwnerType;
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "";
                    Logger.Log("(warning) language of greeting being restored is not installed/active on the target Connection server:" +
                        pStreamDetails.LanguageCode, true, true);
                }

                // check if we are updating the stream on a call handler, which is new in Connection v8
                string checkCallHandlerQuery =
                    "SELECT postgreetingrecordingobjectid FROM vw_PostGreetingRecordingStreamFile WHERE PostGreetingRecordingObjectId=? AND LanguageCode=?";

                // An empty result means no stream file row exists yet for this owner and language,
                // which selects the create procedure below instead of modify.
                string streamObjectId = _connectionServer.DatabaseFunctions.GetSingleValueFromQuery(checkCallHandlerQuery,true,"",pStreamDetails.StreamOwnerObjectId,
                    pStreamDetails.LanguageCode);   // we will see if the audio stream exists in new tables

                // Parameters must be added after StartNewCommand, since each command begins with
                // this call and is sent by ExecuteProc.
                _connectionServer.DatabaseFunctions.StartNewCommand((string.IsNullOrEmpty(streamObjectId)) ? "csp_postgreetingrecordingstreamfilecreate" : "csp_postgreetingrecordingstreamfilemodify");

                _connectionServer.DatabaseFunctions.AddCommandParam("pLanguageCode", IfxType.Integer,
                    pStreamDetails.LanguageCode);

                _connectionServer.DatabaseFunctions.AddCommandParam("pPostGreetingRecordingObjectId", IfxType.Char,
                    pStreamDetails.StreamOwnerObjectId, false, true);

                _connectionServer.DatabaseFunctions.AddCommandParam("pStreamFile", IfxType.VarChar, wavFileName, false,
                    true);

                fetchResult = _connectionServer.DatabaseFunctions.ExecuteProc();

                if (fetchResult.Successful == false)
                {
                    Logger.Log(
                        "(error) executing update proc in RestorePostGreetingRecordingStreams on RescordedStreams.cs:" +
                        fetchResult, true, true);
                }
                else
                {
                    Logger.Log("[debug] stream restored", true, true, false, true);
                }
            }

            Logger.LogMethodExit();
        }

        /// <summary>
        /// Uploads the audio from the first backup row and, unless pOnlyUploadWav is set, stores
        /// the uploaded name as the owner's voice name through the owner type's modify procedure.
        /// Returns the uploaded remote file name, or "" when fetching, reading, unpacking or
        /// uploading fails, for configuration settings and for unknown owner types.
        /// </summary>
        internal string RestoreVoiceNameStream(StreamDetails pStreamDetails, bool pOnlyUploadWav = false)
        {
            string wavFileName = "";

            Logger.LogMethodEntry();
            OleDbDataReader storedStreamsInBackupDb;

            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataReader(pStreamDetails.AccessSql,
                out storedStreamsInBackupDb);

            if (fetchResult.Successful == false)
            {
                Logger.Log("(error) fetching streams from backup in RestoreVoiceNameStream:" + fetchResult,true, true);
                return wavFileName;
            }

            // Only the first row is used; any further rows the query returns are ignored.
            if (storedStreamsInBackupDb.Read() == false)
            {
                Logger.Log(
                    "(warning) no entry found in backup in RestoreVoiceNameStream for StreamDetails=" +
                    pStreamDetails, true, true);
                return wavFileName;
            }

            Logger.Log("[debug] restoring stream with details=" + pStreamDetails,true,true,false,true);
            if (UnpackAndUploadStreamFile(storedStreamsInBackupDb, out wavFileName) == false)
            {
                Logger.Log(
                    "(error) restoring stream file to WAV file in RestoreVoiceNameStream on RecordedStreamsTarget.cs:" +
                    pStreamDetails, true, true);
                return wavFileName;
            }

            // With pOnlyUploadWav the file is on the server but no object is updated; the caller
            // receives the remote name to use itself.
            if (pOnlyUploadWav)
            {
                return wavFileName; // just upload the new wav file to Connection's temp path
            }

            switch (pStreamDetails.StreamOwnerType)
            {
                case UnityObjectType.Subscriber:
                    _connectionServer.DatabaseFunctions.StartNewCommand("csp_subscribermodify");
                    break;

                case UnityObjectType.CallHandler:
                    _connectionServer.DatabaseFunctions.StartNewCommand("csp_callhandlermodify");

                    // the DTMFAccessID must be sent when restoring a callhandler
                    // its not cleared in the SDL pipeline before inserting the clog to the new server

                    string dtmfAccessId = _connectionServer.DatabaseFunctions.GetSingleValueFromQuery("SELECT DTMFAccessID from vw_callhandler WHERE ObjectId=?", false, "", pStreamDetails.StreamOwnerObjectId);

                    if (!String.IsNullOrEmpty(dtmfAccessId))
                    {
                        _connectionServer.DatabaseFunctions.AddCommandParam("pDTMFAccessID", IfxType.VarChar, dtmfAccessId,
                        false, true);
                    }
                    break;

                case UnityObjectType.InterviewHandler:
                    _connectionServer.DatabaseFunctions.StartNewCommand("csp_interviewhandlermodify");
                    break;

                case UnityObjectType.DistributionList:
                    _connectionServer.DatabaseFunctions.StartNewCommand("csp_distributionlistmodify");
                    break;

                case UnityObjectType.NameLookupHandler:
                    _connectionServer.DatabaseFunctions.StartNewCommand("csp_directoryhandlermodify");
                    break;

                case UnityObjectType.PrivateDistributionList:
                    _connectionServer.DatabaseFunctions.StartNewCommand("csp_personalgroupmodify");
                    break;

                    // SYSTEM PROMPTS ARE USED FOR SCHEDULE VOICE NAMES CURRENTLY
                    // NOT RESTORING THOSE CUSTOMIZED VOICE NAMES - BUT RECORDED GREETINGS WORK

                case UnityObjectType.ConfigurationSetting:
                    return "";

                default:
                    Logger.Log(
                        "(error) invalid object type encountered in RestoreVoiceNameStream on RecordedStreamsTarget.cs:" +
                        pStreamDetails, true, true);
                    return "";
            }

            // These two parameters are common to every owner type, so they are added after the
            // switch has opened the type's command (and, for call handlers, added the DTMF
            // parameter).
            _connectionServer.DatabaseFunctions.AddCommandParam("pObjectId", IfxType.Char,
                    pStreamDetails.StreamOwnerObjectId, false, true);

            _connectionServer.DatabaseFunctions.AddCommandParam("pVoiceName", IfxType.VarChar, wavFileName, false,
                true);

            // A failed procedure is logged but the remote name is still returned, so callers
            // cannot tell a failed update from a successful one by the result alone.
            fetchResult = _connectionServer.DatabaseFunctions.ExecuteProc();

            if (fetchResult.Successful == false)
            {
                Logger.Log("(error) executing update proc in RestoreVoiceNameStream on RescordedStreams.cs:" + fetchResult, true,
                    true);
            }
            else
            {
                Logger.Log("[debug] stream restored", true, true, false, true);
            }

            Logger.LogMethodExit();
            return wavFileName;
        }

        /// <summary>
        /// Restores every backup row for a handler greeting: uploads the audio, reading it from the
        /// archive when the item names an entry, then creates or modifies the greeting stream
        /// record keyed by handler, language and greeting type. A failure on one row skips or logs
        /// that row only.
        /// </summary>
        private void RestoreGreetingStream(StreamDetails pStreamDetails)
        {
            Logger.LogMethodEntry();
            OleDbDataReader storedStreamsInBackupDb;

            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataReader(pStreamDetails.AccessSql,
                out storedStreamsInBackupDb);

            if (fetchResult.Successful == false)
            {
                Logger.Log("(error) fetching streams from backup in RestoreGreetingStream:" + fetchResult,
                    true, true);
                return;
            }

            if (storedStreamsInBackupDb.HasRows == false)
            {
                Logger.Log(
                    "(warning) no streams found in backup in RestoreGreetingStream for StreamDetails=" +
                    pStreamDetails, true, true);
                return;
            }

            Logger.Log("[debug] restoring stream with details=" + pStreamDetails, true, true, false, true);

            while (storedStreamsInBackupDb.Read())
            {
                Logger.Log("[debug] restoring greeting stream with language code=" + pStreamDetails.LanguageCode,
                    true, true, false, true);
                string wavFileName;
                // The third argument leaves PCM conversion to the global setting, and the archive
                // entry name lets the audio come from the external archive instead of the database
                // blob.
                if (UnpackAndUploadStreamFile(storedStreamsInBackupDb, out wavFileName, false, pStreamDetails.ExternalGreetingArchiveStreamName) == false)
                {
                    Logger.Log(
                        "(error) restoring stream file to WAV file in RestoreGreetingStream on RecordedStreamsTarget.cs:" +
                        pStreamDetails, true, true);
                    continue;
                }

                if (!GlobalItems.DestinationConnectionServer.IsLanguageInstalled(pStreamDetails.LanguageCode))
                {
                    string ownerGuid;
                    DirectoryBackupDatabaseFunctions.GetOldObjectId(pStreamDetails.StreamOwnerObjectId,
                        pStreamDetails.StreamOwnerType, out ownerGuid);

                    DirectoryBackupDatabaseFunctions.CurrentObjectId = ownerGuid;
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Greeting";
                    DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = pStreamDetails.StreamOwnerType;

                    // if its a call handler, the greeting may be on the subscriber so we need to report as such
                    if (pStreamDetails.StreamOwnerType == UnityObjectType.CallHandler)
                    {
                        string subscriberGuid =
                            DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(
                                "SELECT RecipientObjectId FROM CallHandlers WHERE IsPrimary <> 0 AND ObjectId=?", true,
                                "",
                                ownerGuid);

                        if (subscriberGuid.Length > 0)
                        {
                            DirectoryBackupDatabaseFunctions.CurrentObjectId = subscriberGuid;
                            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.Subscriber;
                        }
                    }

                    Logger.Log("(warning) language of greeting being restored is not installed/active on the target Connection server:" +
                        pStreamDetails.LanguageCode);
                }

                // Checks the target for an existing record with the same handler, language and
                // greeting type; any match means modify, none means create.
                if (
                    _connectionServer.DatabaseFunctions.GetCount(
                        "SELECT COUNT(*) FROM  vw_greetingstreamfile WHERE CallHandlerObjectId=? AND LanguageCode=? AND GreetingType=?",
                        pStreamDetails.StreamOwnerObjectId, pStreamDetails.LanguageCode,
                        pStreamDetails.GreetingType) > 0)
                {
                    _connectionServer.DatabaseFunctions.StartNewCommand("csp_greetingstreamfilemodify");
                }
                else
                {
                    _connectionServer.DatabaseFunctions.StartNewCommand(" csp_greetingstreamfilecreate");
                }

                _connectionServer.DatabaseFunctions.AddCommandParam("pLanguageCode", IfxType.Integer,
                    pStreamDetails.LanguageCode);

                _connectionServer.DatabaseFunctions.AddCommandParam("pCallHandlerObjectId", IfxType.Char,
                    pStreamDetails.StreamOwnerObjectId, false, true);

                _connectionServer.DatabaseFunctions.AddCommandParam("pGreetingType", IfxType.VarChar,
                    pStreamDetails.GreetingType, false, true);

                _connectionServer.DatabaseFunctions.AddCommandParam("pStreamFile", IfxType.VarChar, wavFileName, false,
                    true);

                fetchResult = _connectionServer.DatabaseFunctions.ExecuteProc();

                if (fetchResult.Successful == false)
                {
                    // Stops in the debugger when one is attached so a failed greeting update can
                    // be inspected before it is logged.
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }

                    Logger.Log(
                        "(error) executing update proc in RestoreGreetingStream on RescordedStreams.cs:" +
                        fetchResult, true, true);
                }
                else
                {
                    Logger.Log("[debug] stream restored", true, true, false, true);
                }
            }

            Logger.LogMethodExit();
        }

        /// <summary>
        /// Restores each backup row as the prompt recording of a name lookup handler: uploads the
        /// audio, creates or modifies the prompt stream record for the handler and language, then
        /// runs the handler's own modify procedure with only its object id.
        /// </summary>
        private void RestoreNameLookupHandlerGreetingStream(StreamDetails pStreamDetails)
        {
            Logger.LogMethodEntry();
            OleDbDataReader storedStreamsInBackupDb;

            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataReader(pStreamDetails.AccessSql,
                out storedStreamsInBackupDb);

            if (fetchResult.Successful == false)
            {
                Logger.Log("(error) fetching streams from backup in RestoreNameLookupHandlerGreetingStream:" + fetchResult,
                    true, true);
                return;
            }

            // This empty case is logged as plain information rather than a warning, unlike the
            // other restore methods.
            if (storedStreamsInBackupDb.HasRows == false)
            {
                Logger.Log(
                    "  No streams found in backup in RestoreNameLookupHandlerGreetingStream for StreamDetails=" +
                    pStreamDetails, true, true);
                return;
            }

            Logger.Log("[debug] restoring stream with details=" + pStreamDetails, true, true, false, true);

            while (storedStreamsInBackupDb.Read())
            {
                Logger.Log(
                    "[debug] restoring name lookup greeting stream with language code=" + pStreamDetails.LanguageCode,
                    true, true, false, false);
                string wavFileName;
                if (UnpackAndUploadStreamFile(storedStreamsInBackupDb, out wavFileName) == false)
                {
                    Logger.Log(
                        "(error) restoring stream file to WAV file in RestoreNameLookupHandlerGreetingStream on RecordedStreamsTarget.cs:" +
                        pStreamDetails, true, true);
                    continue;
                }

                if (!GlobalItems.DestinationConnectionServer.IsLanguageInstalled(pStreamDetails.LanguageCode))
                {
                    string ownerGuid;
                    DirectoryBackupDatabaseFunctions.GetOldObjectId(pStreamDetails.StreamOwnerObjectId,
                        pStreamDetails.StreamOwnerType, out ownerGuid);

                    DirectoryBackupDatabaseFunctions.CurrentObjectId = ownerGuid;
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Custom Recording";
                    DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = pStreamDetails.StreamOwnerType;

                    Logger.Log(
                        "(warning) language of name lookup handler greeting being restored is not installed/active on the Connection server:" +
                        pStreamDetails.LanguageCode,
                        true, true);
                }
                // Existence is keyed on handler and language only; any existing record selects
                // modify.
                if (
                    _connectionServer.DatabaseFunctions.GetCount(
                        "SELECT COUNT(*) FROM  vw_directoryhandlerpromptstreamfile WHERE directoryhandlerobjectid=? AND LanguageCode=?",
                        pStreamDetails.StreamOwnerObjectId, pStreamDetails.LanguageCode) > 0)
                {
                    _connectionServer.DatabaseFunctions.StartNewCommand("csp_directoryhandlerpromptstreamfilemodify");
                }
                else
                {
                    _connectionServer.DatabaseFunctions.StartNewCommand(" csp_directoryhandlerpromptstreamfilecreate");
                }

                _connectionServer.DatabaseFunctions.AddCommandParam("pLanguageCode", IfxType.Integer,
                    pStreamDetails.LanguageCode);

                _connectionServer.DatabaseFunctions.AddCommandParam("pDirectoryHandlerObjectId", IfxType.Char,
                    pStreamDetails.StreamOwnerObjectId, false, true);

                _connectionServer.DatabaseFunctions.AddCommandParam("pStreamFile", IfxType.VarChar, wavFileName, false,
                    true);

                fetchResult = _connectionServer.DatabaseFunctions.ExecuteProc();

                if (fetchResult.Successful == false)
                {
                    Logger.Log(
                        "(error) executing update proc in RestoreNameLookupHandlerGreetingStream on RescordedStreams.cs:" +
                        fetchResult, true, true);
                }
                else
                {
                    Logger.Log("[debug] stream restored", true, true, false, true);
                }

                // touch requests were required but now stream modification automatically updates the ondeliterytimestamp
                // to let upstart know to update the synthentic vm prompt
                _connectionServer.DatabaseFunctions.StartNewCommand("csp_DirectoryHandlerModify");
                _connectionServer.DatabaseFunctions.AddCommandParam("pObjectId", IfxType.Char,
                    pStreamDetails.StreamOwnerObjectId, false, true);

                fetchResult = _connectionServer.DatabaseFunctions.ExecuteProc();

                if (fetchResult.Successful == false)
                {
                    Logger.Log(
                        "(error) executing update proc in RestoreNameLookupHandlerGreetingStream on RescordedStreams.cs:" +
                        fetchResult, true, true);
                }

            }

            Logger.LogMethodExit();
        }

        /// <summary>
        /// Restores a single interview handler question: uploads the audio from the first backup
        /// row and stores its remote name against the handler and question number.
        /// </summary>
        private void RestoreInterviewHandlerQuestionStream(StreamDetails pStreamDetails)
        {
            Logger.LogMethodEntry();
            OleDbDataReader storedStreamsInBackupDb;

            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataReader(pStreamDetails.AccessSql,
                out storedStreamsInBackupDb);

            if (fetchResult.Successful == false)
            {
                Logger.Log(
                    "(error) fetching streams from backup in RestoreInterviewHandlerQuestionStream:" + fetchResult,
                    true, true);
                return;
            }

            Logger.Log("[debug] restoring stream with details=" + pStreamDetails, true, true, false, true);
            // Unlike voice names, an empty result here is logged as an error, but it still ends
            // the method quietly and the item still counts as sent.
            if (storedStreamsInBackupDb.Read() == false)
            {
                Logger.Log("(error) no stream returned in RestoreInterviewHandlerQuestionStream on RecordedStreams.cs", true, true);
                return;
            }

            string wavFileName;
            if (UnpackAndUploadStreamFile(storedStreamsInBackupDb, out wavFileName) == false)
            {
                Logger.Log(
                    "(error) restoring stream file to WAV file in RestoreInterviewHandlerQuestionStream on RecordedStreamsTarget.cs:" +
                    pStreamDetails, true, true);
                return;
            }
            _connectionServer.DatabaseFunctions.StartNewCommand("csp_interviewhandlerquestionmodify");

            _connectionServer.DatabaseFunctions.AddCommandParam("pInterviewHandlerObjectId", IfxType.Char,
                pStreamDetails.StreamOwnerObjectId, false, true);

            // The question number is sent as its text form under a SmallInt parameter type; the
            // default 0 from AddStreamToProcessingQueue is sent as "0".
            _connectionServer.DatabaseFunctions.AddCommandParam("pQuestionNumber", IfxType.SmallInt,
                pStreamDetails.InterviewerQuestionNumber.ToString(),
                false, true);

            _connectionServer.DatabaseFunctions.AddCommandParam("pVoiceFile", IfxType.VarChar, wavFileName, false, true);

            fetchResult = _connectionServer.DatabaseFunctions.ExecuteProc();

            if (fetchResult.Successful == false)
            {
                Logger.Log(
                    "(error) executing update proc in RestoreInterviewHandlerQuestionStream on RescordedStreams.cs:" +
                    fetchResult, true, true);
            }
            else
            {
                Logger.Log("[debug] stream restored", true, true, false, true);
            }

            Logger.LogMethodExit();
        }

        /// <summary>
        /// Builds a unique name in the user's temp folder, for example "&lt;temp
        /// path&gt;&lt;guid&gt;.wav", and records it so it can be deleted later even if the caller
        /// never does.
        /// </summary>
        private string AllocateNewTemporaryFile(string pExtension)
        {
            string localFileName = String.Format("{0}{1}.{2}", Path.GetTempPath(), Guid.NewGuid(), pExtension);
            _temporaryFilesAllocated.Enqueue(localFileName);

            return localFileName;
        }

        #endregion

        #region wav file utilities

        /// <summary>
        /// Checks that uploading works by sending the bundled test WAV from the WavTools folder
        /// beside the executable to a new remote name. Credentials come from this instance's
        /// server, while the version check uses GlobalItems.CurrentConnectionServer; the last
        /// argument is true for servers older than version 10.
        /// </summary>
        public bool CanUploadWavFile(out string pErrorDescription)
        {
            pErrorDescription = "";

            Logger.LogMethodEntry();
            // create a new wav file for uploading

           
            string testWavFile = Directory.GetParent(Application.ExecutablePath) + @"\WavTools\beep.wav";

            if (!File.Exists(testWavFile))
            {
                pErrorDescription = "(error) path to beep.wav file not found in CanUploadWavFile on RecordedStreamsTarget.cs:" +
                                    testWavFile;
                return false;
            }

            // A fresh remote name is requested for the test file, the same way real uploads get
            // their target name.
            string remoteFileLocation = _connectionServer.DatabaseFunctions.GetRemoteFileName();

            bool httpUploadNotAvailable = !GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 0, 0, 0, 0);
            if (ConnectionWAVFiles.UploadWavFile(_connectionServer.DatabaseServerName,
                _connectionServer.DatabaseLoginName, _connectionServer.DatabaseLoginPassword, testWavFile,
                remoteFileLocation, _connectionServer.HttpProxyLoginName, _connectionServer.HttpProxyPassword, httpUploadNotAvailable))
            {
                // success
                return true;
            }

            // failed
            pErrorDescription = ConnectionWAVFiles.LastError;
            return false;
        }

        /// <summary>
        /// Checks that downloading works by fetching the first stream file listed on
        /// GlobalItems.CurrentConnectionServer into a fixed file beside the executable. All server
        /// details here come from GlobalItems, not from this instance's _connectionServer.
        /// </summary>
        public bool CanDownloadWavFile(out string pErrorDescription)
        {
            pErrorDescription = "";

            string localFileLocation = Directory.GetParent(Application.ExecutablePath) + @"\COBRASWavDownloadTest.wav";

            // Any copy left by an earlier test is deleted first; if that fails the check reports
            // false with the exception message.
            if (File.Exists(localFileLocation))
            {
                try
                {
                    File.Delete(localFileLocation);
                }
                catch (Exception ex)
                {
                    pErrorDescription = "(error) deleting temporary WAV file target location in CanDownloadWAVFile:" +
                                        ex.Message;
                    return false;
                }
            }

            // need a file first
            string remoteFileLocation =
                GlobalItems.CurrentConnectionServer.DatabaseFunctions.GetSingleValueFromQuery("select first 1 filename from vw_streamfile");

            // A server with no stream files gives an empty name, and the download cannot be
            // tested.
            if (string.IsNullOrEmpty(remoteFileLocation))
            {
                pErrorDescription = "(error) unable to fetch first stream file from Connection server in CanDownloadWavFile";
                return false;
            }

            if (ConnectionWAVFiles.DownloadWavFile(GlobalItems.CurrentConnectionServer.DatabaseServerName,
                GlobalItems.CurrentConnectionServer.DatabaseLoginName,
                GlobalItems.CurrentConnectionServer.DatabaseLoginPassword,
                localFileLocation,
                remoteFileLocation,
                GlobalItems.CurrentConnectionServer.HttpProxyLoginName,
                GlobalItems.CurrentConnectionServer.HttpProxyPassword))
            {
                // success
                return true;
            }

            // failed
            pErrorDescription = ConnectionWAVFiles.LastError;
            return false;
        }

        /// <summary>
        /// Deletes every tracked temporary file that still exists and empties the tracking queue; a
        /// file that cannot be deleted is dropped from the queue anyway and its failure is stored
        /// in LastError.
        /// </summary>
        public void RemoveAllTemporaryFilesInQueue()
        {
            Logger.LogMethodEntry();
            string localFileName;

            while (_temporaryFilesAllocated.TryDequeue(out localFileName))
            {
                if (File.Exists(localFileName))
                {
                    try
                    {
                        File.Delete(localFileName);
                    }
                    catch (Exception ex)
                    {
                        LastError = "(warning) unable to delete temporary file:"
                                    + localFileName + ", "
                                    + ex;
                        Logger.Log(LastError);
                    }
                }
            }
        }

        /// <summary>
        /// Removes tracked files from oldest to newest; names of files that are already gone are
        /// simply dropped. The first file that cannot be deleted is put back at the end of the
        /// queue and the pass stops, leaving it and any later files for the next call.
        /// </summary>
        private void RemoveOldestTemporaryFilesInQueue()
        {
            Logger.LogMethodEntry();
            string localFileName;

            while (_temporaryFilesAllocated.TryDequeue(out localFileName))
            {
                if (File.Exists(localFileName))
                {
                    try
                    {
                        File.Delete(localFileName);
                    }
                    catch
                    {
                        _temporaryFilesAllocated.Enqueue(localFileName);
                        break; // exit from the while loop above
                    }
                }
            }
        }

        /// <summary>
        /// Produces the item's audio as a local WAV, optionally converts it, uploads it under a new
        /// remote name and deletes the local copy. Returns true with the remote name in
        /// pStreamFileName, or false with pStreamFileName set to "" on any failure.
        /// </summary>
        private bool UnpackAndUploadStreamFile(OleDbDataReader pStreamToRestore, out string pStreamFileName,
            bool pConvertToPcm = false, string pExternalGreetingArchiveStreamName = "")
        {
            Logger.LogMethodEntry();
            pStreamFileName = "";
            // The name is tracked before the file exists, so RemoveOldestTemporaryFilesInQueue
            // cleans it up even if extraction or upload fails part way.
            string localFileName = AllocateNewTemporaryFile("wav");

            // The archive is used only when a helper exists and an entry name was given; otherwise
            // the "StreamFile" blob in the current row is written out.
            if ( _fileArchiveHelper == null || string.IsNullOrEmpty(pExternalGreetingArchiveStreamName) )//no archivelpath specified use MDB streams
            {
	            if (DirectoryBackupDatabaseFunctions.UnPackBlobFromMdb(pStreamToRestore, "StreamFile",
                    localFileName) == false)
                {
                    Logger.Log(
                        "(error) unpacking stream file from MDB to WAV file in UnpackAndUploadStreamFile on RecordedStreamsTarget.cs",
                        true, true);
                    return false;
                }
            }
            else //use streams from external archive file
            {
                if (_fileArchiveHelper.ExtractFileFromArchive(pExternalGreetingArchiveStreamName, localFileName) == false)
                {
                    Logger.Log("(error) unpacking stream file from zip to WAV file in UnpackAndUploadStreamFile on RecordedStreamsTarget.cs",
                        true, true);
                    return false;
                }
            }

            // Extraction can report success without writing anything, so the file's presence is
            // checked before uploading.
            if (File.Exists(localFileName) == false)
            {
                Logger.Log("(error) no wav file produced from MDB extraction:" + pStreamToRestore, true, true);
                return false;
            }

            // Conversion applies when requested or when GlobalItems.ConvertAllStreamFiles is set;
            // if it yields no file, the unconverted WAV is uploaded. When converted, the original
            // stays on disk until temporary cleanup removes it.
            if (pConvertToPcm || GlobalItems.ConvertAllStreamFiles)
            {
                string newFileName = ConvertWavFileToPcm(localFileName);

                if (File.Exists(newFileName))
                {
                    localFileName = newFileName;
                }
            }

            // upload file to the server
            pStreamFileName = _connectionServer.DatabaseFunctions.GetRemoteFileName();
            // True for servers older than version 10; passed to UploadWavFile as its last
            // argument.
            bool httpUploadNotAvailable = !GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 0, 0, 0, 0);
            if (ConnectionWAVFiles.UploadWavFile(_connectionServer.DatabaseServerName, _connectionServer.DatabaseLoginName,
                _connectionServer.DatabaseLoginPassword,
                localFileName, pStreamFileName, _connectionServer.HttpProxyLoginName, _connectionServer.HttpProxyPassword, httpUploadNotAvailable) == false)
            {
                Logger.Log(
                    "(error) uploading WAV file to Connection in UnpackAndUploadStreamFile on RecordedStreamsTarget.cs:",
                    true, true);
                pStreamFileName = "";
                return false;
            }

            // Deletes only the file that was uploaded; a failure is logged as a warning and the
            // method still reports success, leaving the file for later cleanup.
            try
            {
                // cleanup the copied file
                File.Delete(localFileName);
            }
            catch (Exception ex)
            {
                Logger.Log("(warning) failed cleaning up temorary wav file:" + ex, true, true);
            }

            // Adds a fixed 50 ms pause after every successful upload, slowing consecutive uploads.
            Thread.Sleep(50);
            return true;
        }

        /// <summary>
        /// Runs the external wavcopy tool to write a converted copy of the given WAV to a new
        /// temporary file and returns that path. Returns "" if the tool is missing or cannot be
        /// started; callers check File.Exists before using the result.
        /// </summary>
        public string ConvertWavFileToPcm(string pPathToWavFile)
        {
            Logger.LogMethodEntry();
            Logger.Log("    Converting wav to PCM:" + pPathToWavFile, true, true);

            ProcessStartInfo wavCopyProcess = new ProcessStartInfo();
            wavCopyProcess.CreateNoWindow = true;
            wavCopyProcess.UseShellExecute = true;

            // The tool path is relative, so it is resolved against the process's current directory
            // rather than the executable's folder.
            if (File.Exists("WAVTools\\wavcopy.exe"))
            {
                wavCopyProcess.FileName = "WAVTools\\wavcopy.exe";
            }
            else
            {
                Logger.Log(
                    "(warning) unable to find WavCopy.exe in ConvertWavFileToPcm on RecordedStreamsTarget.cs - unable to convert stream", true, true);
                return "";
            }

            string localFileName = AllocateNewTemporaryFile("wav");
            wavCopyProcess.WindowStyle = ProcessWindowStyle.Hidden;
            // Both paths are quoted so names with spaces reach the tool intact; the option string
            // is passed to the tool as given.
            wavCopyProcess.Arguments = String.Format("\"{0}\" \"{1}\" -pcm:8000,16,1", pPathToWavFile, localFileName);

            try
            {
                using (Process wavCopy = Process.Start(wavCopyProcess))
                {
                    // Waits up to 30 seconds (30000 ms); if the tool is still running afterwards
                    // the path is returned anyway, and it may not exist yet.
                    wavCopy.WaitForExit(30000);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("    (warning) could not convert file to PCM:" + ex, true, true);
                localFileName = "";
            }
            return localFileName;
        }

        #endregion
    }
}
