/*
 * Restores interview handlers from a COBRAS backup database onto a Connection server in two
 * passes. FirstPassInterviewerCreation creates a handler for each selected backup row that has no
 * mapped id yet, then writes the id it gets back into the backup's Interviewers.NewObjectId
 * column. SecondPassInterviewerModification later selects rows whose NewObjectId is filled in and
 * applies the recipient, language, after-message action and questions, so the first pass must run
 * before the second. Each stored-procedure call is built in steps on the destination's shared
 * command object: StartNewCommand, then parameters added by the method and its helpers, then
 * ExecuteProc. Recorded voice names and question streams are not copied here; each is queued on
 * the RecordedStreams instance with a SQL query that selects the stream as StreamFile, and a
 * raised GlobalItems.UserCancelationRequested flag stops either loop after the current row.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    public class Interviewers : IDisposable
    {
        /// <summary>
        /// Static, so every instance shares one callback, and constructing a second Interviewers
        /// replaces the callback the first one reports through. Both passes call it once per row as
        /// (display name, rows processed so far, total rows).
        /// </summary>
        public static Action<string, int, int> ObjectStatusUpdate;
        /// <summary>
        /// Receives every voice name and question stream found during the second pass; they are
        /// queued here, not uploaded by this class.
        /// </summary>
        private RecordedStreams _recordedStreams;

        /// <summary>
        /// Both arguments are required. A null for either throws ArgumentException before any field
        /// is assigned, so a failed construction leaves the shared static callback as it was.
        /// </summary>
        public Interviewers(Action<string, int, int> pObjectStatusUpdate, RecordedStreams pRecordedStreams) 
        {
            if (pObjectStatusUpdate == null)
            {
                throw new ArgumentException("Null ObjectStatusUpdate action passed to Interviewers constructor");
            }

            if (pRecordedStreams == null)
            {
                throw new ArgumentException("Null RecordedStreamsTarget instance passed to Interviewers construcotor");
            }

            ObjectStatusUpdate = pObjectStatusUpdate;
            _recordedStreams = pRecordedStreams;
        }

        /// <summary>
        /// Empty, so a using block around an instance only scopes its lifetime and releases
        /// nothing.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Selects backup rows marked Selected whose NewObjectId is shorter than 10 characters,
        /// meaning they are not yet mapped to a Connection object. It creates one handler per row
        /// and records each new id back into the backup so the second pass can find it. A failed
        /// query is treated as fatal for the whole restore by raising the cancellation flag, but a
        /// failed creation for one row is only logged and the loop continues.
        /// </summary>
        public void FirstPassInterviewerCreation()
        {
            Logger.LogMethodEntry("RestorePostGreetingRecordings", this);

            Logger.Log("**** First Pass Creation of Interview Handlers ****", true, true, false, false, false, false, false);

            // Set once for the pass, while the object id and sub-object name are set per row, so
            // this shared state describes the row being worked on.
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.InterviewHandler;
            DataTable interviewers;

            const string sql = "SELECT ObjectID, DisplayName FROM Interviewers WHERE Selected=TRUE AND LEN(NewObjectId) < 10";

            var success = DirectoryBackupDatabaseFunctions.FillDataTableBlocking( sql, out interviewers );

            if (!success.Successful)
            {
                Logger.Log(string.Format("(error) fetching lists from backup in RestorePostGreetingRecordings on Interviewers.cs:{0}", success), true, true, false, false, true, false, false);
                Logger.Log("Fatal error, exiting restore.", true, true, false, false, false, false, false);
                // Raising the shared cancellation flag, rather than throwing, is how this failure
                // stops the rest of the restore; the loop below checks the same flag after each
                // row.
                GlobalItems.UserCancelationRequested = true;
                return;
            }

            if (interviewers.Rows.Count == 0)
            {
                Logger.Log("    No interviewers selected for restore that need to be created as new", true, true, false, false, false, false, false);
                return;
            }

            // The total for progress reporting: with 3 rows the callback sees 1/3, 2/3, 3/3.
            var numberOfInterviwerHandlers = interviewers.Rows.Count;
            int numberOfInterviewerHandlersProcessed = 0;

            foreach (var row in interviewers.Rows.Cast<DataRow>())
            {

                // Incremented before the callback so the first row reports 1, not 0.
                numberOfInterviewerHandlersProcessed += 1;
                DirectoryBackupDatabaseFunctions.CurrentObjectId = row["ObjectId"].ToString();
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";

                var displayName = row["DisplayName"].ToString();
                ObjectStatusUpdate(displayName, numberOfInterviewerHandlersProcessed, numberOfInterviwerHandlers);

                string newObjectId;
                // CreateNewInterviewer sets newObjectId to an empty string first, so any early
                // failure inside it shows up here as an empty id.
                CreateNewInterviewer(row["ObjectId"].ToString(), displayName, out newObjectId);

                if (string.IsNullOrEmpty(newObjectId) )
                {
                    Logger.Log("(error) interviewer creation failed.", true, true, false, false, false, false, false);
                }
                else
                {
                    // Only successful creations are mapped, so a failed row keeps its short
                    // NewObjectId and stays out of the second pass.
                    UpdateMappedObjectIdForInterviewer(row["ObjectId"].ToString(), newObjectId);
                    Logger.Log("    New interviewer objectid="+ newObjectId, true, false, false, false, false, false, false);

                }

                // Checked only after creation and mapping, so the row in progress is finished
                // before the loop stops.
                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Handles rows already mapped by the first pass, those whose NewObjectID is longer than 10
        /// characters. For each row it updates the handler's top-level properties and then rebuilds
        /// its questions, both keyed by the backup ObjectID and the Connection NewObjectID. Unlike
        /// the first pass, a failed query here only logs and returns without raising the
        /// cancellation flag.
        /// </summary>
        public void SecondPassInterviewerModification()
        {
            Logger.LogMethodEntry("SecondPassInterviewerModification", this);

            Logger.Log("**** Second Pass Interview Handler Creation Start ****", true, true, false, false, false, false, false);

            const string sql = "SELECT ObjectID, NewObjectID, DisplayName "+
                               " FROM Interviewers WHERE Selected=TRUE AND LEN(NewObjectID)> 10";

            DataTable interviewHandlers;
  
            var success = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(sql, out interviewHandlers);

            if (!success.Successful)
            {
                Logger.Log("(error) fetching data in SecondPassInterviewModification on Interviewers.cs:"+ success, true, true, false, false, false, false, false);
                return;
            }

            // The null check covers a fill that leaves the table unset; an empty result just means
            // nothing has been mapped yet.
            if (interviewHandlers == null || interviewHandlers.Rows.Count == 0)
            {
                Logger.Log("    No interviewers that need to be modified included in the backup", true, true, false, false, false, false, false);
                return;
            }

            // Set after the early returns, whereas the first pass sets it before its query.
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.InterviewHandler;
            Logger.Log(string.Format("    Modifying {0} interviewers", interviewHandlers.Rows.Count), true, true, false, false, false, false, false);

            var numberOfInterviewerHandlers = interviewHandlers.Rows.Count;
            int numberOfInterviewerHandlersProcessed = 0;

            foreach (var row in interviewHandlers.Rows.Cast<DataRow>())
            {
                numberOfInterviewerHandlersProcessed += 1;
                DirectoryBackupDatabaseFunctions.CurrentObjectId = row["ObjectId"].ToString();

                var displayName = row["DisplayName"].ToString();
                ObjectStatusUpdate(displayName, numberOfInterviewerHandlersProcessed, numberOfInterviewerHandlers);

                // The sub-object name is switched between the two steps, so the shared state names
                // the part of the handler being restored.
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";
                UpdateTopLevelInterviewerData(row["ObjectId"].ToString(), row["NewObjectId"].ToString());

                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Questions";
                // Questions are restored even if the top-level update failed, because neither step
                // checks the other's outcome.
                AddQuestionsToInterviewer(row["ObjectId"].ToString(), row["NewObjectId"].ToString(), displayName);

                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }
            }
        }


        /// <summary>
        /// Reads the full backup row for one handler, queues its voice name if it has one, then
        /// builds and runs csp_interviewHandlerModify against the Connection handler pCxnObjectId.
        /// This method and three helpers all add to the same pending command, so every helper must
        /// run after StartNewCommand and before ExecuteProc. When a helper logs and returns early,
        /// its parameters are simply missing and the procedure still runs with the rest.
        /// </summary>
        void UpdateTopLevelInterviewerData(string pMdbObjectId, string pCxnObjectId)
        {
            Logger.LogMethodEntry("UpdateTopLevelInterviewerData", this);


            // This object holds the single pending command that StartNewCommand begins; every
            // parameter below accumulates on it.
            var connectionDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            const string sql = "SELECT * FROM Interviewers WHERE ObjectID=?";

            DataTable intViewHandler;
            var success = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(sql, out intViewHandler, false, pMdbObjectId);

            if (!success.Successful)
            {
                Logger.Log("(error) fetching data in UpdateTopLevelInterviewerData on Interviewers.cs:" + success, true, true, false, false, false, false, false);
                return;
            }

            // Exactly one row is required. Zero or duplicate rows for the ObjectID abort the
            // update before anything is queued or sent.
            if (intViewHandler == null || intViewHandler.Rows.Count != 1)
            {
                Logger.Log("(error) unable to find interviewer in backup in UpdateTopLevelInterviewerData using ObjectId="+pMdbObjectId, true, true, false, false, false, false, false);
                return;
            }

            var interviewRow = intViewHandler.Rows[0];

            if (!String.IsNullOrEmpty(interviewRow["VoiceName"].ToString()))
            {
                Logger.Log("    Placing interview handler's voice name on queue for processing", true, true, false, false, false, false, false);

                // The query is handed to the queue as finished text, so the id is embedded as a
                // quoted literal with its single quotes doubled: an id ab'c becomes 'ab''c'.
                const string voiceNamesql = "SELECT VoiceName as StreamFile FROM Interviewers WHERE ObjectId='{0}'";
                var voiceStreamSql = String.Format(voiceNamesql, (pMdbObjectId ?? "").Replace("'", "''"));

                // The handler's new Connection id passed here ties the queued stream to the object
                // just updated.
                _recordedStreams.AddStreamToProcessingQueue(
                  StreamObjectType.VoiceName,
                  voiceStreamSql,
                  null,
                  "Interview Handler:" + interviewRow["DisplayName"],
                  pCxnObjectId,
                  UnityObjectType.InterviewHandler, 0, ""
                    );
            }
            else
            {
                Logger.Log("    Interviewer has no recorded voice name", true, true, false, false, false, false, false);
            }

            connectionDb.StartNewCommand("csp_interviewHandlerModify");
            connectionDb.AddCommandParam("pObjectId", IfxType.Char, pCxnObjectId);
            // Values are passed as the ToString text of the backup column, so a DBNull column
            // becomes an empty string.
            connectionDb.AddCommandParam("pSendUrgentMsg", IfxType.SmallInt, interviewRow["SendUrgentMsg"].ToString());

            // Dispatch delivery only applies to Connection version of COBRAS/Connection
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                // For backups that are not from Connection, the flag is sent as false instead of
                // being read from the row.
                connectionDb.AddCommandParam("pDispatchDelivery", IfxType.Boolean, interviewRow["DispatchDelivery"].ToString());
            }
            else
            {
                connectionDb.AddCommandParam("pDispatchDelivery", IfxType.Boolean, false);
            }

            // A mapped partition id is recognised by length alone. More than 10 characters means
            // the row carries a Connection id; anything shorter, including empty, falls back to
            // the default interviewer partition from FormChooseTemplates.
            if (interviewRow["NewPartitionObjectId"].ToString().Length > 10)
            {
                connectionDb.AddCommandParam("pPartitionObjectID", IfxType.Char, interviewRow["NewPartitionObjectId"].ToString());
            }
            else
            {
                connectionDb.AddCommandParam("pPartitionObjectID", IfxType.Char, FormChooseTemplates.Default.GetInterviewerPartitionObjectId);
            }

            // Each helper adds its own distinct parameter names to the command started above, so
            // their order among themselves does not matter, but all must run before ExecuteProc.
            AddHandlerLanguageParameters(connectionDb, interviewRow);
            AddHandlerAfterMessageActionParameters(connectionDb, interviewRow);
            UpdateMessageRecipientPropertiesOnCommand(interviewRow, connectionDb);

            // A failure is only logged, and the caller goes on to the questions regardless.
            success = connectionDb.ExecuteProc();

            if (!success.Successful)
            {
                Logger.Log("(error) updating interviewer on UpdateTopLevelInterviewerData on Interviewers.cs:" + success, true, true, false, false, false, false, false);
            }
        }

        /// <summary>
        /// Adds language parameters according to the backup's source. For Connection backups both
        /// flags are copied from the row, and pLanguage is added only when the language is
        /// non-empty and installed on the destination. For other backups, an empty language sends
        /// pLanguage as the text NULL with pUseCallLanguage 1. An installed language is sent with
        /// pUseCallLanguage 0, and an uninstalled one adds neither parameter.
        /// </summary>
        void AddHandlerLanguageParameters(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow)
        {
            Logger.LogMethodEntry("AddHandlerLanguageParameters", this);

            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                pDb.AddCommandParam("pUseCallLanguage", IfxType.Boolean, pRow["UseCallerLanguage"].ToString());
                pDb.AddCommandParam("pUseDefaultLanguage", IfxType.Boolean, pRow["UseDefaultLanguage"].ToString());

                if (String.IsNullOrEmpty(pRow["Language"].ToString()))
                {
                    Logger.Log("    Empty language value encountered for call handler, deferring to UseCallLanguage and UseDefaultLanguage", true, true, false, false, false, false, false);
                }
                else if (GlobalItems.DestinationConnectionServer.IsLanguageInstalled(pRow["Language"].ToString()))
                {
                    // The column text is passed and typed as Integer on the command.
                    pDb.AddCommandParam("pLanguage", IfxType.Integer, pRow["Language"].ToString());
                }
                else
                {
                    Logger.Log("(warning) language for this call handler for this backup is not installed on the Connection server.  Language=" + pRow["Language"].ToString(),
                        true, true, false, false, false, false, false);
                }
            }
            else
            {

                if (String.IsNullOrEmpty(pRow["Language"].ToString()))
                {
                    // The string NULL is passed here, as it is for unused recipient and
                    // target-handler ids elsewhere in this file.
                    pDb.AddCommandParam("pLanguage", IfxType.Integer, "NULL");
                    pDb.AddCommandParam("pUseCallLanguage", IfxType.SmallInt, 1);
                }
                else if (GlobalItems.DestinationConnectionServer.IsLanguageInstalled(pRow["Language"].ToString()))
                {
                    pDb.AddCommandParam("pLanguage", IfxType.Integer, pRow["Language"].ToString());
                    pDb.AddCommandParam("pUseCallLanguage", IfxType.SmallInt, 0);
                }
                else
                {
                    Logger.Log("(warning) language for this call handler for this backup is not installed on the Connection server.  Language=" + pRow["Language"].ToString(),
                        true, true, false, false, false, false, false);
                }
            }
        }

        /// <summary>
        /// Maps the backup after-message action onto pAfterMessage_* parameters. For action 2 with
        /// no mapped target object (AfterMessageObjectId under 10 characters) but a conversation
        /// name, only the converted conversation is sent, with the target handler set to NULL.
        /// Otherwise the target object is mapped to its new id and sent with its converted
        /// conversation. Any other action is sent as-is when it is in the list 8, 1, and is
        /// replaced by 1 otherwise: a stored 5 is logged and sent as 1.
        /// </summary>
        void AddHandlerAfterMessageActionParameters(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow)
        {
            Logger.LogMethodEntry("AddHandlerAfterMessageActionParameters", this);

            if (pRow["AfterMessageAction"].ToString().ToInt() == 2)
            {
                if (pRow["AfterMessageObjectId"].ToString().Length < 10 & pRow["AFterMessageConversation"].ToString().Length > 0) // must be attempt to sign-in to conversation on Unity
                {
                    // The Unity conversation name is converted to its Connection name before it is
                    // sent.
                    var targetConversationName = DirectoryBackupDatabaseFunctions.GetConnectionConvNameFromUnityConvName(pRow["AfterMessageConversation"].ToString());
                    pDb.AddCommandParam("pAfterMessage_TargetConversation", IfxType.VarChar, targetConversationName);
                    pDb.AddCommandParam("pAfterMessage_Action", IfxType.Integer, 2.ToString());
                    pDb.AddCommandParam("pAfterMessage_TargetHandlerObjectID", IfxType.Char, "NULL");
                }
                else
                {
                    UnityObjectType targetObjectType = DirectoryBackupDatabaseFunctions.GetTargetObjectType(pRow["AfterMessageObjectIDType"].ToString(), true);
                    string newObjectId;
                    // If no new id is found for the target, nothing is added for action 2, so the
                    // command carries no after-message parameters from this method.
                    if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["AfterMessageObjectId"].ToString(), targetObjectType, out newObjectId, true))
                    {
                        pDb.AddCommandParam("pAfterMessage_TargetHandlerObjectId", IfxType.Char, newObjectId);
                        pDb.AddCommandParam("pAfterMessage_Action", IfxType.Integer, 2);
                        var targetConversation = DirectoryBackupDatabaseFunctions.GetConnectionConvNameFromUnityConvName(pRow["AfterMessageConversation"].ToString());
                        if (string.IsNullOrEmpty(targetConversation))
                        {
                            Logger.Log("(warning) could not resolve conversation name in AddHandlerAfterMessageActionParameters on Interviewers.cs:" + pRow["AfterMessageConversation"].ToString(), true, true, false, false, false, false, false);
                            // Returning here leaves the handler id and the action on the command,
                            // but no conversation parameter.
                            return;
                        }
                        pDb.AddCommandParam("pAfterMessage_TargetConversation", IfxType.VarChar, targetConversation);
                    }
                }
            }
            else
            {
                if (pRow["AfterMessageAction"].ToString().ToInt().ContainedInList(8, 1))
                {
                    pDb.AddCommandParam("pAfterMessage_Action", IfxType.Integer, pRow["AfterMessageAction"].ToString());
                }
                else
                {
                    Logger.Log("(warning) invalid after message action type encountered in AddCallHandlerAfterMessageActionParameters in CallHandlers.cs, defaulting to hangup:" + pRow["AfterMessageAction"].ToString(), true, true, false, false, false, false, false);
                    pDb.AddCommandParam("pAfterMessage_Action", IfxType.Integer, 1);
                }
            }

        }

        /// <summary>
        /// Rebuilds one handler's questions from its InterviewQuestions rows, ordered by numeric
        /// alias. It rejects more than 20 rows, deactivates the destination's existing questions
        /// first, and stops if that fails, so new questions are written only after every existing
        /// one was deactivated. Each row is written with a question number from a running count
        /// rather than its alias, so aliases 2, 5 and 9 become questions 1, 2 and 3. A recorded
        /// stream is queued under that same number.
        /// </summary>
        void AddQuestionsToInterviewer(string pMdbObjectId, string pCxnObjectId, string pParentHandlerDisplayName)
        {
            Logger.LogMethodEntry("AddQuestionsToInterviewer", this);

            // CINT sorts the text aliases numerically, so "10" comes after "9" rather than after
            // "1".
            const string sql = "SELECT * FROM InterviewQuestions WHERE ParentObjectID=? ORDER BY CINT(Alias)";

            DataTable questions;

            var success = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(sql, out questions, false, pMdbObjectId);


            if (!success.Successful)
            {
                Logger.Log("(error) fetching data in AddQuestionsToInterviewer on Interviewers.cs:" + success, true, true, false, false, false, false, false);
                return;
            }

            if (questions == null || questions.Rows.Count == 0)
            {
                Logger.Log("(warning) No questions found in the backup for this interview handler - leaving questions at default", true, true, false, false, false, false, false);
                return;
            }

            // The limit is checked before anything is removed, so an oversized backup leaves the
            // existing questions untouched.
            if (questions.Rows.Count > 20)
            {
                Logger.Log("(error) more than 20 questions encountered in backup for this interviewer - exceeds maximum supported by Unity Connection.", true, true, false, false, false, false, false);
                return;
            }

            Logger.Log(string.Format("        Restoring {0} questions to this interview handler", questions.Rows.Count), true, true, false, false, false, false, false);

            if (!RemoveAllQuestionsForInterviewer(pCxnObjectId))
            {
                Logger.Log("    failed to remove interviewer questions in AddQuestionsToInterviewer - skipping interview handler import", true, true, false, false, false, false, false);
                return;
            }

            var destinationDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            var questionCount = 0;

            foreach (var row in questions.Rows.Cast<DataRow>())
            {
                // Counted before use, so question numbers start at 1.
                questionCount ++;

                if (!String.IsNullOrEmpty(row["Stream"].ToString()))
                {
                    Logger.Log(string.Format("    Placing interview handler's question {0} on queue for processing", row["Alias"]), true, true, false, false, false, false, false);

                    const string sqlStream = "SELECT Stream as StreamFile FROM InterviewQuestions WHERE ParentObjectID='{0}' AND Alias ='{1}'";
                    // Both the parent id and the alias are embedded as quoted literals with single
                    // quotes doubled, as in the voice-name query.
                    var streamSql = String.Format(sqlStream, (pMdbObjectId ?? "").Replace("'", "''"), row["Alias"].ToString().Replace("'", "''"));
                    // The trailing questionCount ties the queued stream to the question number
                    // written below, which can differ from the alias.
                    _recordedStreams.AddStreamToProcessingQueue(
                      StreamObjectType.InterviewHandlerQuestion,
                       streamSql,
                       null,
                       "Interview Handler:" + pParentHandlerDisplayName,
                       pCxnObjectId,
                       UnityObjectType.InterviewHandler,
                       0,
                       "",
                       questionCount
                         );
                }

                destinationDb.StartNewCommand("csp_interviewhandlerquestionmodify");
                destinationDb.AddCommandParam("pInterviewHandlerObjectID", IfxType.Char, pCxnObjectId);
                // Written questions are sent as active, whereas RemoveAllQuestionsForInterviewer
                // sends false for each existing one.
                destinationDb.AddCommandParam("pIsActive", IfxType.Boolean, true);
                destinationDb.AddCommandParam("pMaxMsgLength", IfxType.Integer, row["MaxMsgLength"].ToString());
                destinationDb.AddCommandParam("pQuestionNumber", IfxType.Integer, questionCount); // alias isn't guaranteed to be in order
                // An empty StreamText leaves the parameter off the command instead of sending an
                // empty string.
                if (!String.IsNullOrEmpty(row["StreamText"].ToString()))
                {
                    destinationDb.AddCommandParam("pStreamText", IfxType.LVarChar, row["StreamText"].ToString());
                }

                success = destinationDb.ExecuteProc();

                // A failed question is logged and the loop continues, so later questions are still
                // written with their own numbers.
                if (!success.Successful)
                {
                    Logger.Log("(error) executing proc in AddQuestionsToInterviewer in Interviewers.cs:" + success, true, true, false, false, false, false, false);
                }
            }
        }

        /// <summary>
        /// Deactivates each question the destination lists for the handler by calling the same
        /// modify procedure with pIsActive false and pVoiceFile NULL. It returns false on a failed
        /// query or at the first failed call, leaving the remaining questions as they were. It
        /// returns true when every call succeeds, including when the handler has no questions at
        /// all.
        /// </summary>
        bool RemoveAllQuestionsForInterviewer(string pCxnObjectId)
        {
            Logger.LogMethodEntry("RemoveAllQuestionsForInterviewer", this);

            var destinationDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            const string sql = "SELECT QuestionNumber FROM vw_InterviewHandlerQuestion WHERE InterviewHandlerObjectId=?";

            DataTable questions;

            var success = destinationDb.FillDataTableBlocking(sql, out questions, false, pCxnObjectId);

            if (!success.Successful)
            {
                Logger.Log("(error) fetching data in RemoveAllQuestionsForInterviewer:" + success, true, true, false, false, false, false, false);
                return false;
            }
            foreach (DataRow row in questions.Rows)
            {
                destinationDb.StartNewCommand("csp_interviewhandlerquestionmodify");
                destinationDb.AddCommandParam("pInterviewHandlerObjectID", IfxType.Char, pCxnObjectId);
                destinationDb.AddCommandParam("pIsActive", IfxType.Boolean, false);
                destinationDb.AddCommandParam("pQuestionNumber", IfxType.Integer, row["QuestionNumber"].ToString());
                destinationDb.AddCommandParam("pStreamText", IfxType.LVarChar, row["QuestionNumber"].ToString());
                destinationDb.AddCommandParam("pVoiceFile", IfxType.VarChar, "NULL");

                success = destinationDb.ExecuteProc();
                if (!success.Successful)
                {
                    Logger.Log("(error) executing proc in RemoveAllQuestionsForInterviewer in Interviewers.cs:" + success, true, true, false, false, false, false, false);
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Creates one handler through csp_interviewHandlercreate from its backup row and returns
        /// the new Connection id through pNewObjectId, read back from the procedure's pObjectId
        /// parameter. On the early-return paths the result stays empty.
        /// </summary>
        void CreateNewInterviewer(string pMdbObjectId, string pDisplayName, out string pNewObjectId)
        {
            // Assigned first so every early return leaves an empty result, which
            // FirstPassInterviewerCreation checks for.
            pNewObjectId = "";

            Logger.LogMethodEntry("CreateNewInterviewer", this);

            string newPartitionObjectId;
            var connectionDb = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            DataTable interviewers;
            var success = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM Interviewers WHERE ObjectID=?", out interviewers, true, pMdbObjectId);

            // This also fails when the id matches no row or more than one row.
            if ( !success.Successful || interviewers.Rows.Count != 1)
            {
                Logger.Log("(error) finding interview handler in CreateNewInterviewer on Interviewers.cs:" + success, true, true, false, false, false, false, false);
                return;
            }

            var interviewer = interviewers.Rows[0];

            Logger.Log("    Creating interview handler=" + interviewer["DisplayName"], true, true, false, false, false, false, false);

            connectionDb.StartNewCommand("csp_interviewHandlercreate");
            connectionDb.AddCommandParam("pDTMFAccessID", IfxType.VarChar, interviewer["DTMFAccessID"].ToString());
            connectionDb.AddCommandParam("pDisplayName", IfxType.VarChar, pDisplayName);
            // New handlers are placed in the destination's primary location.
            connectionDb.AddCommandParam("pLocationObjectId", IfxType.Char, connectionDb.PrimaryLocationObjectId);


            // The partition is chosen in this order: a NewPartitionObjectId already in the row,
            // then a mapping of the backup PartitionObjectId, then the default interviewer
            // partition from FormChooseTemplates.
            if (string.IsNullOrEmpty(interviewer["NewPartitionObjectId"].ToString()))
            {
                if (DirectoryBackupDatabaseFunctions.GetNewObjectId(interviewer["PartitionObjectId"].ToString(), UnityObjectType.Partition, out newPartitionObjectId, true))
                {
                    connectionDb.AddCommandParam("pPartitionObjectID", IfxType.Char, newPartitionObjectId);
                }
                // This is an issue since CUCA users require the mapped partition to be defeined - require pulling interviewers after pulling users form backup or uses CUCA mode
                else
                {
                    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                    {
                        // An attached debugger is paused only for Connection backups, where the
                        // warning is also logged; in both cases the default partition is used.
                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }
                        Logger.Log("(warning) unable to find mapped partition objectId for interviewer - using default partition for new interviewers", true, true, false, false, false, false, false);
                    }

                    connectionDb.AddCommandParam("pPartitionObjectID", IfxType.Char, FormChooseTemplates.Default.GetInterviewerPartitionObjectId);
                }
            }
            else
            {
                connectionDb.AddCommandParam("pPartitionObjectID", IfxType.Char, interviewer["NewPartitionObjectId"].ToString());
            }

            // The recipient helper is shared with the modify path. If the recipient cannot be
            // resolved its parameters are left off, and creation still goes ahead.
            UpdateMessageRecipientPropertiesOnCommand(interviewer, connectionDb);


            // The tenant id is sent only in the two tenant restore modes, and only when the server
            // is at least version 10.5.2.
            if ( (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                & GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0)
                )
            {
                connectionDb.AddCommandParam("pTenantObjectId", IfxType.Char, GlobalItems.CurrentTenantObjectId);
            }

            success = connectionDb.ExecuteProc(out pNewObjectId, "pObjectId", false);

            if (!success.Successful)
            {
                Logger.Log("(error) creating interviewer in CreateNewInterviewer on Interviewers.cs:" + success, true, true, false, false, false, false, false);
            }
        }

        /// <summary>
        /// Adds the message recipient to the pending command as either a user or a distribution
        /// list. Whenever one is added, the other is sent as NULL, so only one recipient is set.
        /// RecipientObjectIdType is parsed into UnityObjectType and the backup id is mapped to its
        /// new id. In hot Connection-to-Connection mode, an unmapped recipient whose type value is
        /// 1 is looked up as a user through CxnHotMode instead. Any failure logs and returns with
        /// no recipient parameters added.
        /// </summary>
        void UpdateMessageRecipientPropertiesOnCommand(DataRow pInterviewerRow, ConnectionAdoNetDatabaseFunctions pVmDb)
        {
            string newObjectId;
            UnityObjectType recipObjectType;

            // Enum.TryParse accepts either a member name or its numeric value as text, so a stored
            // "1" parses as the member whose value is 1.
            if ( !Enum.TryParse(pInterviewerRow["RecipientObjectIdType"].ToString(), out recipObjectType))
            {
                Logger.Log("(error) cannot determine message recipient object type from backup for this interviewer - skipping creation.", true, true, false, false, false, false, false);
                return;
            }

            if (!DirectoryBackupDatabaseFunctions.GetNewObjectId(pInterviewerRow["RecipientObjectId"].ToString(), recipObjectType, out newObjectId, true))
            {
                // Only this mode combined with a numeric type of 1 takes the fallback; every other
                // unmapped recipient is logged as an error.
                if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection & pInterviewerRow["RecipientObjectIdType"].ToString().ToInt()== 1 ) 
                {
                    string globalSubscriberObjectId;
                    if (!CxnHotMode.GetGlobalObjectIdForUserInHotMode(pInterviewerRow["RecipientObjectID"].ToString(), out globalSubscriberObjectId))
                    {
                        Logger.Log("(warning) could not resolve user recipient for handler - objectid=" + pInterviewerRow["RecipientObjectID"].ToString(), true, true, false, false, false, false, false);
                        return;
                    }
                    pVmDb.AddCommandParam("pRecipient_SubscriberObjectId", IfxType.Char, globalSubscriberObjectId);
                    pVmDb.AddCommandParam("pRecipient_DistributionListObjectId", IfxType.Char, "NULL");
                    return;
                }
                else
                {
                    Logger.Log(string.Format("(error) cannot find mapped recipient type for this interviewer. Type={0}, Access ObjectId={1} ",recipObjectType, pInterviewerRow["RecipientObjectId"]), true, true, false, false, false, false, false);
                    return;
                }
            }

            if (recipObjectType == UnityObjectType.Subscriber)
            {
                pVmDb.AddCommandParam("pRecipient_SubscriberObjectId", IfxType.Char, newObjectId);
                pVmDb.AddCommandParam("pRecipient_DistributionListObjectId", IfxType.Char, "NULL");
            }
            else if (recipObjectType == UnityObjectType.DistributionList)
            {
                pVmDb.AddCommandParam("pRecipient_DistributionListObjectId", IfxType.Char, newObjectId);
                pVmDb.AddCommandParam("pRecipient_SubscriberObjectId", IfxType.Char, "NULL");
            }
            else
            {
                Logger.Log("(error) invalid recipient type encountered for interviewer:"+recipObjectType, true, true, false, false, false, false, false);
            }
        }

        /// <summary>
        /// Writes the new Connection id into the backup's Interviewers row for pMdbObjectId; the
        /// second pass selects rows on this column. Failure is only logged, so that row is skipped
        /// later.
        /// </summary>
        public static void UpdateMappedObjectIdForInterviewer(string pMdbObjectId, string pVmNewObjectid)
        {
            if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE Interviewers SET NewObjectId=? WHERE ObjectId=?", pVmNewObjectid, pMdbObjectId))
            {
                Logger.Log("(error) updating newObjectID mapping in UpdateMappedObjectIdForPostGreetingRecording on Interviewers.cs", true, true, false, false, false, false, false);
            }
        }
    }
}
