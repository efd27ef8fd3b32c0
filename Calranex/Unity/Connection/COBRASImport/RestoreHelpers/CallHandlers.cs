namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using Calranex.Utility;
    using IBM.Data.Informix;

    /// <summary>
    /// Holds only the progress callback and the stream queue; everything else it reads or changes
    /// lives in GlobalItems and the DirectoryBackupDatabaseFunctions statics, so an instance
    /// carries no other state between calls.
    /// </summary>
    public class CallHandlers : IDisposable
    {
        /// <summary>
        /// Optional progress callback taking the display name, the handler's 1-based position in
        /// the current pass and the pass total. Both passes test it for null before calling, and it
        /// is public, so it can be swapped after construction.
        /// </summary>
        public Action<string, int, int> ObjectStatusUpdate;
        /// <summary>
        /// Queue that receives voice name and greeting stream jobs. It is required because every
        /// stream path below calls it without a null check.
        /// </summary>
        private readonly RecordedStreams _recordedStreams;

        public CallHandlers(Action<string, int, int> pObjectStatusUpdate, RecordedStreams pRecordedStreams)
        {
            // Only the stream queue is validated here; a null status callback is allowed.
            if (pRecordedStreams == null) throw new ArgumentException("Null RecordedStreamsTarget instance passed to CallHandlers constructor");

            ObjectStatusUpdate = pObjectStatusUpdate;
            // Stored once and used by every later voice name and greeting restore on this
            // instance.
            _recordedStreams = pRecordedStreams;
        }

        // **********************************************************************
        // Public methods
        // **********************************************************************
        #region PublicMethods
        public void Dispose()
        {

        }

        /// <summary>
        /// Creates destination handlers for every selected, non-primary backup row whose
        /// NewObjectID is empty, so a rerun skips handlers already created and mapped. A failed
        /// read of the backup is treated as fatal: it sets GlobalItems.UserCancelationRequested and
        /// returns. For each row it reports progress, calls CreateNewCallHandler and, when an
        /// object ID comes back, stores it in that row's NewObjectId. This stored ID is what lets
        /// the second pass find the row.
        /// </summary>
        public void FirstPassCallHandlerCreation()
		{
			Logger.LogMethodEntry("FirstPassCallHandlerCreation", this);
			Logger.Log("**** First Pass Creation of Call Handlers ****", true, true);
            // Records the object type in the shared context that the backup database helpers keep
            // for the object currently being processed.
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.CallHandler;

            DataTable dtCallHandler;
			// LEN(NewObjectID)=0 picks only rows that are not mapped yet; primary handlers are
			// excluded from this whole pass.
			const string query = "SELECT ObjectID, TextName, IsTemplate FROM CallHandlers WHERE Selected=TRUE and IsPrimary=False AND LEN(NewObjectID)=0";
			var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out dtCallHandler);
			if (!dbResult.Successful)
			{
                Logger.Log("(error) fetching call handlers from backup in FirstPassCallHandlerCreation on CallHandlers.cs:" + dbResult, true, true, false, false, true);
                Logger.Log("Fatal error, exiting restore.", true, true);
                // Raising this flag ends more than this pass: the same flag is checked at the end
                // of each loop iteration in both passes.
                GlobalItems.UserCancelationRequested = true;
			    return;
			}

			if (dtCallHandler.Rows.Count == 0)
			{
				Logger.Log("    No system handlers selected for restore", true, true);
				return;
			}

		    // Captured once so the callback can report a stable total while the counter advances.
		    var totalHandlerCount = dtCallHandler.Rows.Count;
		    var handlerCounter = 0;

			foreach (DataRow row in dtCallHandler.Rows)
			{
                // Incremented before reporting, so the first handler shows as 1 of N. With 3 rows
                // the callback sees 1/3, 2/3 and 3/3.
                handlerCounter++;

                // Set current object
                DirectoryBackupDatabaseFunctions.CurrentObjectId = row["ObjectId"].ToString();
                // Each handler starts at its top-level sub-object; later steps in the second pass
                // overwrite this with the rule, menu key or greeting being worked on.
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";

				string displayname = row["TextName"].ToString();

                if (ObjectStatusUpdate != null) ObjectStatusUpdate(displayname, handlerCounter, totalHandlerCount);

				string newCxnObjectId;
				// IsTemplate is read as text and converted with ToBool; it decides between the
				// template-create and handler-create procedures.
				CreateNewCallHandler(row["ObjectId"].ToString(), displayname, row["IsTemplate"].ToString().ToBool(), out newCxnObjectId);

				// An empty ID means creation stopped at any of its steps, either the backup lookup
				// or the procedure. The row then stays unmapped, so the second pass skips it and a
				// later first pass will try it again.
				if (String.IsNullOrEmpty(newCxnObjectId))
				{
                    Logger.Log("(error) call handler creation failed.", true, true);
				}
				else
				{
					// Writing the mapping is what moves the row into the second pass, whose query
					// requires NewObjectId to be longer than 10 characters.
					UpdateMappedObjectIdForCallHandler(row["ObjectId"].ToString(), newCxnObjectId);
                    Logger.Log("    New call handler objectid=" + newCxnObjectId, true, true);
				}

				// Checked after each handler, so a cancel takes effect between handlers and never
				// in the middle of one creation.
				if (GlobalItems.UserCancelationRequested) return;
			}
		}

		/// <summary>
		/// Applies the full configuration to each selected non-primary handler that already has a
		/// destination ID. Each handler goes through a fixed order: top-level settings, contact
		/// rules, menu entries, then greetings. A failed backup read only logs and returns here;
		/// unlike the first pass, it does not set the cancel flag.
		/// </summary>
		public void SecondPassCallHandlerModification()
		{
			Logger.LogMethodEntry("SecondPassCallHandlerModification", this);
            Logger.Log("**** Second Pass Updates of Call Handlers ****", true, true);
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.CallHandler;

			DataTable dtHandler;
            // LEN(NewObjectId) > 10 treats empty or short values as unmapped, so only rows mapped
            // by the first pass or by an earlier run qualify.
            var query = "SELECT ObjectID, IsTemplate, TextName, DTMFAccessId, NewObjectId FROM CallHandlers WHERE Selected=TRUE AND IsPrimary=False AND LEN(NewObjectId) > 10";
			var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out dtHandler);
			if (!dbResult.Successful) {
				Logger.Log("(error) fetching call handlers from backup in SecondPassCallHandlerModification on CallHandlers.cs:" + dbResult, true, true, false, false, true);
                return;
			}

			if (dtHandler.Rows.Count == 0)
			{
				Logger.Log("    No system handlers selected for restore", true, true);
                return;
			}

			var totalCount = dtHandler.Rows.Count;
			var rowCounter = 0;

			foreach (DataRow row in dtHandler.Rows)
			{
                rowCounter++;

				var mdbHandlerObjectId = row["ObjectId"].ToString();
                // NewObjectId names the destination handler to modify, while ObjectId stays the
                // key for every backup lookup in the steps below.
                var cxnHandlerObjectId = row["NewObjectId"].ToString();

                // Set current object
                DirectoryBackupDatabaseFunctions.CurrentObjectId = mdbHandlerObjectId;
                // Reset to the top level for each handler, because the rule, menu and greeting
                // steps of the previous handler left their own sub-object name behind.
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";

				string displayName = row["TextName"].ToString();
                if (ObjectStatusUpdate != null) ObjectStatusUpdate(displayName, rowCounter, totalCount);

				// The final false keeps the choice between csp_callhandlermodify and
				// csp_callhandlertemplatemodify. No subscriber recipient override is passed, so
				// the backup's recipient is mapped instead.
				RestoreCallHandlerTopLevel(mdbHandlerObjectId, cxnHandlerObjectId, displayName, row["IsTemplate"].ToString().ToBool(), false);
				// The handler's backup DTMF access ID is passed so that transfer extensions
				// written with X can be rewritten to it.
				RestoreCallHandlerContactRules(mdbHandlerObjectId, cxnHandlerObjectId, row["DtmfAccessId"].ToString());
				// Each remaining step issues its own procedure calls and logs its own failures, so
				// a failure in one step does not stop the steps after it.
				RestoreCallHandlerMenuEntries(mdbHandlerObjectId, cxnHandlerObjectId);
				RestoreCallHandlerMessagingRules(mdbHandlerObjectId, cxnHandlerObjectId, displayName);

                Logger.Log("    Call handler updates complete", true);
                // Cancellation is honored only after all four steps for the current handler have
                // run.
                if (GlobalItems.UserCancelationRequested) return;
			}
			// Reached only when the loop finishes without an early return, including cancellation.
			Logger.LogMethodExit("SecondPassCallHandlerModification", this);
		}
		#endregion

		// **********************************************************************
		// Private methods
		// **********************************************************************

		#region PrivateMethods
        private void CreateNewCallHandler(string pMdbCallHandlerObjectId, string pDisplayName, bool pIsTemplate, out string pNewCxnCallHandlerObjectId)
		{
			// Cleared first, so every early return hands the caller an empty ID, which is the
			// failure signal the first pass checks.
			pNewCxnCallHandlerObjectId = "";

			Logger.LogMethodEntry("CreateNewCallHandler", this);
            // Procedure calls below go through this destination helper. StartNewCommand begins a
            // command, and its parameters accumulate until ExecuteProc runs it.
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            // Get handler row from backup
            DataTable dtCallHandler;
            // The row is read again with SELECT * because creation needs DTMFAccessID,
            // PartitionObjectId and NewPartitionObjectId, which the first-pass query did not
            // fetch. Zero or several matches count as failure.
            var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM CallHandlers WHERE ObjectID=?", out dtCallHandler, true, pMdbCallHandlerObjectId);
            if (!dbResult.Successful || dtCallHandler.Rows.Count != 1)
			{
                Logger.Log("(error) finding call handler in CreateNewCallHandler on CallHandlers.cs:" + dbResult, true, true);
                return;
			}

			DataRow oRow = dtCallHandler.Rows[0];

            if (pIsTemplate)
			{
                // Template creation needs a media switch. It is taken from the template chosen in
                // FormChooseTemplates and looked up on the destination before the command is
                // started.
                var query = "SELECT MediaSwitchObjectId FROM vw_CallHandlerTemplate WHERE ObjectId=?";
				string mediaSwitchObjectId = db.GetSingleValueFromQuery(query, false, "", FormChooseTemplates.Default.GetCallHandlerTemplateObjectId);

				Logger.Log("    Creating handler template: " + pDisplayName, true, true);
                db.StartNewCommand("csp_callhandlertemplatecreate");
				db.AddCommandParam("pMediaSwitchObjectId", IfxType.Char, mediaSwitchObjectId, false, true);
			}
			else
			{
				Logger.Log("    Creating handler:" + pDisplayName, true, true);
                db.StartNewCommand("csp_callhandlercreate");
				// Ordinary handlers keep the backup's DTMF access ID, sent together with
				// pNoRestrictionTableCheck set to 1.
				db.AddCommandParam("pDTMFAccessID", IfxType.VarChar, oRow["DTMFAccessID"].ToString(), false, true);
				db.AddCommandParam("pNoRestrictionTableCheck", IfxType.SmallInt, 1, false);
			}

			// These parameters are common to both procedures: the handler is never primary, keeps
			// the backup display name and is based on the template chosen in FormChooseTemplates.
			db.AddCommandParam("pIsPrimary", IfxType.SmallInt, 0, false);
			db.AddCommandParam("pDisplayName", IfxType.VarChar, pDisplayName, false, true);
			db.AddCommandParam("pTemplateObjectID", IfxType.Char, FormChooseTemplates.Default.GetCallHandlerTemplateObjectId, false, true);


			// Partition choice works in this order. A NewPartitionObjectId already stored on the
			// backup row wins. Otherwise, for Connection backups only, the backed-up
			// PartitionObjectId is mapped to its new ID. If neither gives an ID, no partition
			// parameter is sent, which the warning describes as using the default partition.
			if (String.IsNullOrEmpty(oRow["NewPartitionObjectId"].ToString()))
			{
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                {
                    string newObjectId;
                    if (DirectoryBackupDatabaseFunctions.GetNewObjectId(oRow["PartitionObjectId"].ToString(), UnityObjectType.Partition, out newObjectId, true))
					{
						db.AddCommandParam("pPartitionObjectID", IfxType.Char, newObjectId, false, true);
					}
					else
					{
                        // Breaks only when a debugger is attached; in normal runs only the warning
                        // is logged and creation goes on.
                        if (Debugger.IsAttached) Debugger.Break();
                        Logger.Log("(warning) unable to find mapped partition objectId for call handler - using default partition for new handlers", true, true);
					}
				}
			}
			else
			{
				db.AddCommandParam("pPartitionObjectID", IfxType.Char, oRow["NewPartitionObjectId"].ToString(), false, true);
			}

            // New for version 10.5.2 ES 24
            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                 GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) &&
                GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10,5,2,0,0))
            {
                // The tenant ID is sent only for the two tenant restore modes, and only when the
                // current server reports version 10.5.2 or later.
                db.AddCommandParam("pTenantObjectId", IfxType.Char, GlobalItems.CurrentTenantObjectId, false, true);
            }

			// The new handler's ID comes back from the pObjectId output parameter into the out
			// argument that the first pass tests.
			dbResult = db.ExecuteProc(out pNewCxnCallHandlerObjectId, "pObjectId");
			if (!dbResult.Successful) {
				Logger.Log("(error) creating call handler in CreateNewCallHandler on CallHandlers.cs:" + dbResult, true, true);
                return;
			}
        }

		/// <summary>
		/// Records the backup-to-destination mapping by setting NewObjectId on the backup
		/// CallHandlers row. It is static because it uses no instance state. A failure is only
		/// logged, which leaves the row unmapped and out of the second pass.
		/// </summary>
		public static void UpdateMappedObjectIdForCallHandler(string pMdbObjectId, string pVmNewObjectid)
		{
			var sql = "UPDATE CallHandlers SET NewObjectId=? WHERE ObjectId=?";
			if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery(sql, pVmNewObjectid, pMdbObjectId)) {
				Logger.Log("(error) updating newObjectID mapping in UpdateMappedObjectIdForSubscriber on CallHandlers.cs", true, true);
                return;
			}
		}

        /// <summary>
        /// Builds one modify call for a destination handler from its backup row. The procedure is
        /// chosen by pIsForSubscriberTemplate first, then pIsTemplate. Parameters are added in
        /// groups, most gated by backup version or restore mode, and the call runs once. Owners are
        /// restored only after that call succeeds. A non-empty pSubscriberRecipientObjectId
        /// replaces the backup's recipient.
        /// </summary>
        public void RestoreCallHandlerTopLevel(string pMdbCallHandlerObjectId, string pCxnCallHandlerObjectId, string pDisplayName, bool pIsTemplate, bool pIsForSubscriberTemplate, string pSubscriberRecipientObjectId = "")
		{
			Logger.LogMethodEntry("RestoreCallHandlerTopLevel", this);

            DataTable dt;
            var query = "SELECT * FROM CallHandlers WHERE ObjectID=?";
            // Zero or several rows abort the whole top-level restore before any voice name or
            // procedure work is done.
            var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out dt, true, pMdbCallHandlerObjectId);

            if (!dbResult.Successful || dt.Rows.Count != 1)
			{
                Logger.Log("(error) finding call handler in CreateNewCallHandler on CallHandlers.cs:" + dbResult, true, true);
                return;
			}
            DataRow oRow = dt.Rows[0];
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
			Logger.Log("    Updating handler: " + pDisplayName);
	        // Restore voice name.
	        if (!String.IsNullOrEmpty(oRow["VoiceName"].ToString()))
	        {
		        // The voice name is not sent inline. A query that selects the backup's VoiceName
		        // column as StreamFile is queued with the destination handler ID for the
		        // RecordedStreams processor. Single quotes in the ID are doubled so the literal
		        // stays intact.
		        Logger.Log("    Placing call handler's voice name on queue for processing");
		        query =
			        string.Format(
				        "SELECT VoiceName as StreamFile FROM CallHandlers WHERE ObjectId='{0}'", pMdbCallHandlerObjectId.Replace("'", "''"));
		        _recordedStreams.AddStreamToProcessingQueue(StreamObjectType.VoiceName, query, null, "Call Handler:" + pDisplayName, pCxnCallHandlerObjectId, UnityObjectType.CallHandler, 0, "",0);
	        }
	        else
	        {
		        Logger.Log("    Handler has no recorded voice name");
	        }
            // Order matters here: a subscriber-template handler uses the primary-template
            // procedure even when pIsTemplate is also true.
            if (pIsForSubscriberTemplate)
            {
                db.StartNewCommand("csp_callhandlerprimarytemplatemodify");
            }
			else if (pIsTemplate)
			{
				db.StartNewCommand("csp_callhandlertemplatemodify");
			}
			else
			{
				db.StartNewCommand("csp_callhandlermodify");
			}

			// Values copied from the backup row are passed in their string form, with the target
			// Informix type given by IfxType.
			db.AddCommandParam("pObjectId", IfxType.Char, pCxnCallHandlerObjectId, false, true);
			db.AddCommandParam("pEditMsg", IfxType.Boolean, oRow["EditMsg"].ToString(), false, true);
			db.AddCommandParam("pOneKeyDelay", IfxType.Integer, oRow["OneKeyDelay"].ToString(), false, true);
			db.AddCommandParam("pSendUrgentMsg", IfxType.SmallInt, oRow["SendUrgentMsg"].ToString(), false, true);

			// These helpers only add parameters to the pending command, so they must run after
			// StartNewCommand and before ExecuteProc.
			AddCallHandlerLanguageParameters(db, oRow);
			AddCallHandlerAfterMessageActionParameters(db, oRow);
			AddCallHandlerRecipientParameters(db, oRow, pSubscriberRecipientObjectId);

            // The user override for maximum message length applies only to primary handlers. For
            // example, with an override of 300 and IsPrimary true, pMaxMsgLen is 300 whatever the
            // backup's MaxMsgLen says; for a non-primary handler the backup value is used.
            if (oRow["IsPrimary"].ToString().ToBool() && FormUserOverrides.Default.MaximumMessageLength.HasValue)
			{
                db.AddCommandParam("pMaxMsgLen", IfxType.Integer, FormUserOverrides.Default.MaximumMessageLength.Value, false);
			}
			else
			{
                db.AddCommandParam("pMaxMsgLen", IfxType.Integer, oRow["MaxMsgLen"].ToString(), false, true);
			}

            // For ordinary handlers on destinations at 10.0 or later, the DTMF access ID already
            // on the destination handler is read back and sent again, so the modify call carries
            // the extension the destination has. An empty result sends nothing.
            if (!pIsTemplate && !pIsForSubscriberTemplate && GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(10,0,0,0,0)) {
                string dtmfAccessId = db.GetSingleValueFromQuery("SELECT DTMFAccessID from vw_callhandler WHERE ObjectId=?", false, "", pCxnCallHandlerObjectId);

                if (!String.IsNullOrEmpty(dtmfAccessId))
                {
                    db.AddCommandParam("pDTMFAccessID", IfxType.VarChar, dtmfAccessId, false, true);
                }
            }

			string newScheduleObjectId;
			// Schedules are mapped by the backup's ScheduleObjectName rather than by an object ID.
			// When mapping fails, no schedule parameter is sent and the warning says the
			// template's value is used.
			if (DirectoryBackupDatabaseFunctions.GetNewObjectId(oRow["ScheduleObjectName"].ToString(), UnityObjectType.Schedules, out newScheduleObjectId, true))
			{
				db.AddCommandParam("pScheduleSetObjectID", IfxType.Char, newScheduleObjectId, false, true);
			}
			else
			{
                Logger.Log("(warning) could not resolve Schedule reference for this handler.  Defaulting to what's in the template.", true, true);
			}

			string newSwitchObjectId;
			// Connection backups store the switch in MediaSwitchObjectID and others in SwitchID.
			// The return value of GetNewObjectId is ignored; only an empty mapped ID counts as
			// failure.
			if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
			{
                DirectoryBackupDatabaseFunctions.GetNewObjectId(oRow["MediaSwitchObjectID"].ToString(), UnityObjectType.Switch, out newSwitchObjectId, true);
			}
			else
			{
                DirectoryBackupDatabaseFunctions.GetNewObjectId(oRow["SwitchID"].ToString(), UnityObjectType.Switch, out newSwitchObjectId, true);
			}

			if (String.IsNullOrEmpty(newSwitchObjectId))
			{
				Logger.Log("(warning) could not resolve switch reference for this handler - defaulting to the template switch reference", true, true);
			}
			else
			{
				db.AddCommandParam("pMediaSwitchObjectID", IfxType.Char, newSwitchObjectId, false, true);
			}

			// Restore time zone info
			if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
			{
				// Time zone is restored only for Connection backups. A UseDefaultTimeZone of
				// exactly "1" sends 1 and no zone. Any other value, including an empty one, sends
				// 0 plus the backup TimeZone converted with GetCucTimezone.
				if (oRow["UseDefaultTimeZone"].ToString().Equals("1"))
				{
					db.AddCommandParam("pUseDefaultTimeZone", IfxType.SmallInt, "1", false, true);
				}
				else
				{
					db.AddCommandParam("pUseDefaultTimeZone", IfxType.SmallInt, "0", false, true);
                    var timeZone = DirectoryBackupDatabaseFunctions.GetCucTimezone(oRow["TimeZone"].ToString().ToInt());
					db.AddCommandParam("pTimeZone", IfxType.Integer, timeZone.ToString(), false, true);
				}
			}

			// See CSCtr26345: New parameters for Connection 7.0 dispatch messaging
			if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, true))
			{
                // This group is sent only for backups at 7.0 or later; for older backups these
                // parameters are left out of the call.
                db.AddCommandParam("pDispatchDelivery", IfxType.Boolean, oRow["DispatchDelivery"].ToString(), false, true);
                db.AddCommandParam("pInheritSearchSpaceFromCall", IfxType.Boolean, oRow["InheritSearchSpaceFromCall"].ToString(), false, true);

                db.AddCommandParam("pEnablePrePendDigits", IfxType.Boolean, oRow["EnablePrePendDigits"].ToString(), false, true);
                db.AddCommandParam("pSendSecureMsg", IfxType.Boolean, oRow["SendSecureMsg"].ToString(), false, true);
				// Prepend digits are sent only when non-empty, so an empty value adds no
				// parameter.
				if (oRow["PrePendDigits"].ToString().Length > 0)
				{
                    db.AddCommandParam("pPrePendDigits", IfxType.VarChar, oRow["PrePendDigits"].ToString(), false, true);
				}

				string newCallSearchSpaceObjectId;
				// The call search space is mapped from the backup ID; when mapping fails, no
				// parameter is sent.
				if (DirectoryBackupDatabaseFunctions.GetNewObjectId(oRow["CallSearchSpaceObjectID"].ToString(), UnityObjectType.Searchspace, out newCallSearchSpaceObjectId, true))
				{
					db.AddCommandParam("pCallSearchSpaceObjectID", IfxType.Char, newCallSearchSpaceObjectId, false, true);
				}
				else
				{
                    Logger.Log("(warning) could not resolve search space for this call handler - defaulting to template setting", true, true);
				}
			}

			// See CSCtt78115: New parameters for Connection 7.1 post recordings
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(8, 0, 3, 0, 0, true))
			{
				// The post-greeting recording is mapped only when the backup row names one.
				// pPlayPostGreetingRecording is sent either way for backups at 8.0.3 or later.
				if (oRow["PostGreetingRecordingObjectID"].ToString().Length > 0)
				{
					string newPostGreetingRecordingObjectId;
					if (DirectoryBackupDatabaseFunctions.GetNewObjectId(oRow["PostGreetingRecordingObjectID"].ToString(), UnityObjectType.PostGreetingRecording, out newPostGreetingRecordingObjectId, true))
					{
						db.AddCommandParam("pPostGreetingRecordingObjectID", IfxType.Char, newPostGreetingRecordingObjectId, false, true);
					}
					else
					{
                        Logger.Log("(warning) could not find post greeting recording reference for this call handler - defaulting to template setting", true, true);
					}
				}
                db.AddCommandParam("pPlayPostGreetingRecording", IfxType.SmallInt, oRow["PlayPostGreetingRecording"].ToString(), false, true);
			}

            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(8, 5, 0, 0, 0))
            {
                // Private-message sending is added only for backups at 8.5 or later.
                db.AddCommandParam("pSendPrivateMsg", IfxType.SmallInt, oRow["SendPrivateMsg"].ToString(), false, true);
            }

			// See US30724 - separate play after message recording for 9.1
			if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(9, 0, 0, 60, 0, true) && 
                DirectoryBackupDatabaseFunctions.BackedupDatabaseRev > 36)
			{
				// This needs both the version and a backup database revision above 36, and a
				// recording ID longer than one character. pPlayAfterMessage is added only inside
				// this branch, so a handler with no recording ID sends no play flag. Recording IDs
				// are mapped as PostGreetingRecording objects.
				if (oRow["PlayAfterMessageRecordingObjectid"].ToString().Length > 1)
				{
					string newPlayAfterMessageRecordingObjectId;
					if (DirectoryBackupDatabaseFunctions.GetNewObjectId(oRow["PlayAfterMessageRecordingObjectid"].ToString(), UnityObjectType.PostGreetingRecording, out newPlayAfterMessageRecordingObjectId, true))
					{
						db.AddCommandParam("pPlayAfterMessageRecordingObjectID", IfxType.Char, newPlayAfterMessageRecordingObjectId, false, true);
					}
					else
					{
                        Logger.Log("(warning) could not resolve after message recording reference for this call handler - defaulting to template setting", true, true);
					}
                    db.AddCommandParam("pPlayAfterMessage", IfxType.SmallInt, oRow["PlayAfterMessage"].ToString(), false, true);
				}
			}

			// One call applies every parameter gathered above; any parameter that was skipped is
			// simply absent from it.
			dbResult = db.ExecuteProc();
			if (!dbResult.Successful) {
				Logger.Log("(error) executing call handler update in RestoreCallHandlerTopLevel on CallHandlers.cs:" + dbResult, true, true);
			} else {
                // Owners are added only after the modify succeeds, and each owner gets its own
                // StartNewCommand/ExecuteProc sequence, so this must come after the handler
                // command has run.
                RestoreCallHandlerOwners(db, oRow, pCxnCallHandlerObjectId, pDisplayName);
			}
			Logger.LogMethodExit("RestoreCallHandlerTopLevel", this);
		}

        /// <summary>
        /// Adds language parameters differently by source type. For Connection backups, the two Use
        /// flags are copied and an explicit language is sent only if it is installed on the
        /// destination. For other backups, use-call-language is derived: no language sends a "NULL"
        /// language with use-call-language 1, and an installed language is sent with
        /// use-call-language 0.
        /// </summary>
        private void AddCallHandlerLanguageParameters(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow)
        {
            Logger.LogMethodEntry("AddCallHandlerLanguageParameters", this);

            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                pDb.AddCommandParam("pUseCallLanguage", IfxType.Boolean, pRow["UseCallLanguage"].ToString(), false, true);
                pDb.AddCommandParam("pUseDefaultLanguage", IfxType.Boolean, pRow["UseDefaultLanguage"].ToString(), false, true);

                // An empty language adds no pLanguage, so the two Use flags alone decide.
                if (String.IsNullOrEmpty(pRow["Language"].ToString()))
                {
                    Logger.Log("    Empty language value encountered for call handler, deferring to UseCallLanguage and UseDefaultLanguage", true, true);
                }
                else if (GlobalItems.DestinationConnectionServer.IsLanguageInstalled(pRow["Language"].ToString()))
                {
                    pDb.AddCommandParam("pLanguage", IfxType.Integer, pRow["Language"].ToString(), false, true);
                }
                else
                {
                    // An uninstalled language adds no language parameter; the copied Use flags are
                    // still sent.
                    Logger.Log("(warning) language for this call handler for this backup is not installed on the Connection server.  Language=" + pRow["Language"], true, true);
                }
            }
            else
            {
                // No default language supported in Unity, so if we have a language set we have to explicitly disable use call language
                // and if we don't have a language set we have to enable use call language.
                if (String.IsNullOrEmpty(pRow["Language"].ToString()))
                {
                    // The literal text "NULL" is passed, the same convention this file uses
                    // wherever it clears a reference.
                    pDb.AddCommandParam("pLanguage", IfxType.Integer, "NULL", false, true);
                    pDb.AddCommandParam("pUseCallLanguage", IfxType.SmallInt, 1, false);
                }
                else if (GlobalItems.DestinationConnectionServer.IsLanguageInstalled(pRow["Language"].ToString()))
                {
                    pDb.AddCommandParam("pLanguage", IfxType.Integer, pRow["Language"].ToString(), false, true);
                    pDb.AddCommandParam("pUseCallLanguage", IfxType.SmallInt, 0, false);
                }
                else
                {
                    // For non-Connection backups an uninstalled language sends neither pLanguage
                    // nor pUseCallLanguage.
                    Logger.Log("(warning) language for this call handler for this backup is not installed on the Connection server.  Language=" + pRow["Language"], true, true);
                }
            }
        }

        /// <summary>
        /// Maps the backup's after-message action. Action 2 is a jump. If AfterMessageObjectId is
        /// shorter than 10 characters and a conversation is named, the jump goes to the translated
        /// conversation with the target handler cleared. Otherwise the target object is mapped by
        /// its type and, only if mapping succeeds, GoTo is sent with the target and, when it can be
        /// translated, the conversation. RouteFromNextRule and Hangup are passed through unchanged.
        /// </summary>
        private void AddCallHandlerAfterMessageActionParameters(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow)
        {
            Logger.LogMethodEntry("AddCallHandlerAfterMessageActionParameters", this);
            if (pRow["AfterMessageAction"].ToString().ToInt() == 2)
            {
                // A short or empty object ID together with a conversation name is handled as a
                // conversation target instead of an object target.
                if (pRow["AfterMessageObjectId"].ToString().Length < 10 & pRow["AFterMessageConversation"].ToString().Length > 0)
                {
                    var dteConvName = DirectoryBackupDatabaseFunctions.GetConnectionConvNameFromUnityConvName(pRow["AfterMessageConversation"].ToString());
                    pDb.AddCommandParam("pAfterMessage_TargetConversation", IfxType.VarChar, dteConvName, false, true);
                    pDb.AddCommandParam("pAfterMessage_Action", IfxType.Integer, ((int)AfterMessageActionType.GoTo).ToString(), false, true);
                    pDb.AddCommandParam("pAfterMessage_TargetHandlerObjectID", IfxType.Char, "NULL", false, true);
                }
                else
                {
                    // GetTargetObjectType turns the backup's type column into the UnityObjectType
                    // used for the lookup.
                    var mdbType = DirectoryBackupDatabaseFunctions.GetTargetObjectType(pRow["AfterMessageObjectIDType"].ToString());
                    string cxnObjectId;
                    // When the target cannot be mapped, nothing at all is added, not even the
                    // action, so the procedure receives no after-message parameters.
                    if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["AfterMessageObjectId"].ToString(), mdbType, out cxnObjectId, true))
                    {
                        pDb.AddCommandParam("pAfterMessage_TargetHandlerObjectId", IfxType.Char, cxnObjectId, false, true);
                        pDb.AddCommandParam("pAfterMessage_Action", IfxType.Integer, (int)AfterMessageActionType.GoTo, false);
                        var dteConvName = DirectoryBackupDatabaseFunctions.GetConnectionConvNameFromUnityConvName(pRow["AfterMessageConversation"].ToString());
                        if (String.IsNullOrEmpty(dteConvName))
                        {
                            Logger.Log("(warning) could not resolve conversation name in AddCallHandlerAfterMessageActionParameters on CallHandlers.cs:" + pRow["AfterMessageConversation"], true, true);
                        }
                        else
                        {
                            pDb.AddCommandParam("pAfterMessage_TargetConversation", IfxType.VarChar, dteConvName, false, true);
                        }
                    }
                }
            }
            else if (pRow["AfterMessageAction"].ToString().ToInt().ContainedInList((int)AfterMessageActionType.RouteFromNextRule, (int)AfterMessageActionType.Hangup))
            {
                // The backup's own text value is sent, which the membership test above limits to
                // those two action types.
                pDb.AddCommandParam("pAfterMessage_Action", IfxType.Integer, pRow["AfterMessageAction"].ToString(), false, true);
            }
            else // Default to Hang Up when we have someething odd in the backup for the afetr message action type
            {
                Logger.Log("(warning) invalid after message action type encountered in AddCallHandlerAfterMessageActionParameters in CallHandlers.cs, defaulting to hangup:" + pRow["AfterMessageAction"], true, true);
                // Any stored value that is neither 2 nor one of the two pass-through types ends up
                // here and is sent as Hangup.
                pDb.AddCommandParam("pAfterMessage_Action", IfxType.Integer, (int)AfterMessageActionType.Hangup, false);
            }
        }

        /// <summary>
        /// Sets the message recipient. A non-empty pSubscriberRecipientObjectId is used directly as
        /// the subscriber, with contact and list cleared. Otherwise, in hot mode with recipient
        /// type 1, the user is resolved through CxnHotMode's global ID lookup. In all other cases
        /// the backup recipient is mapped with its type cast to UnityObjectType. Failed resolution
        /// only logs and leaves the recipient parameters out.
        /// </summary>
        private void AddCallHandlerRecipientParameters(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow, string pSubscriberRecipientObjectId)
        {
            Logger.LogMethodEntry("AddCallHandlerRecipientParameters", this);

            if (!String.IsNullOrEmpty(pSubscriberRecipientObjectId))
            {
                pDb.AddCommandParam("pRecipient_ContactObjectId", IfxType.Char, "NULL", false, true);
                pDb.AddCommandParam("pRecipient_SubscriberObjectId", IfxType.Char, pSubscriberRecipientObjectId, false, true);
                pDb.AddCommandParam("pRecipient_DistributionListObjectId", IfxType.Char, "NULL", false, true);
            }
            else
            {

                string pNewObjectId;
                // In this hot-mode branch only the subscriber and distribution list parameters are
                // sent; the contact parameter is not added.
                if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection && pRow["RecipientObjectIdType"].ToString().ToInt() == 1)
                {
                    string globalId;

                    if (!CxnHotMode.GetGlobalObjectIdForUserInHotMode(pRow["RecipientObjectID"].ToString(), out globalId))
                    {
                        Logger.Log("(warning) could not resolve user recipient for handler - objectid=" + pRow["RecipientObjectID"], true, true);
                    }
                    else
                    {
                        pDb.AddCommandParam("pRecipient_SubscriberObjectId", IfxType.Char, globalId, false, true);
                        pDb.AddCommandParam("pRecipient_DistributionListObjectId", IfxType.Char, "NULL", false, true);
                    }
                }
                else if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["RecipientObjectID"].ToString(), (UnityObjectType)pRow["RecipientObjectIdType"].ToString().ToInt(), out pNewObjectId, true))
                {
                    // When mapping succeeds the contact recipient is cleared, and exactly one of
                    // list or subscriber carries the new ID, with the other set to "NULL".
                    pDb.AddCommandParam("pRecipient_ContactObjectId", IfxType.Char, "NULL", false, true);

                        // Type 2 goes to the distribution list, and every other mapped type goes
                        // to the subscriber.
                        if (pRow["RecipientObjectIdType"].ToString().ToInt() == 2)
                        {
                            pDb.AddCommandParam("pRecipient_DistributionListObjectId", IfxType.Char, pNewObjectId, false, true);
                            pDb.AddCommandParam("pRecipient_SubscriberObjectId", IfxType.Char, "NULL", false, true);
                        }
                        else
                        {
                            pDb.AddCommandParam("pRecipient_SubscriberObjectId", IfxType.Char, pNewObjectId, false, true);
                            pDb.AddCommandParam("pRecipient_DistributionListObjectId", IfxType.Char, "NULL", false, true);
                        }
                    }
                else
                    {
                        Logger.Log("(warning) could not resolve user recipient for handler - objectid=" + pRow["RecipientObjectID"], true, true);
                    }
                }
        }

		/// <summary>
		/// Adds owners to the destination handler; primary handlers are skipped. In hot mode only
		/// the single Administratorobjectid is used, mapped first as a subscriber and, if that
		/// gives nothing, resolved to a global user ID. Otherwise the administrator is added if
		/// present. For Connection backups, each row in CUC_CallHandlerOwners for the handler is
		/// also added.
		/// </summary>
		private void RestoreCallHandlerOwners(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow, string pCxnCallHandlerObjectId, string pDisplayName)
		{
			Logger.LogMethodEntry("RestoreCallHandlerOwner", this);
			Logger.Log("    Adding handler owners:" + pDisplayName);
			// New for cuc Version 9
			// This becomes a special case for the top level call handler

			if (pRow["IsPrimary"].ToString().ToBool()) return;

			if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
			{
			    if (String.IsNullOrEmpty(pRow["Administratorobjectid"].ToString()))
			    {
                    Logger.Log("    No call handler owner(s) found for handler.", true, true);
                }
                else
                {
                    string ownerObjectId;
                    // Only the returned ID is tested, not the method's return value; an empty ID
                    // sends the code to the global-ID lookup.
                    DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["Administratorobjectid"].ToString(), UnityObjectType.Subscriber, out ownerObjectId, false);

                    if (!String.IsNullOrEmpty(ownerObjectId))
                    {
                        // Convert.ToInt16 throws on a DBNull or non-numeric
                        // AdministratorObjectIDType, so that column must be filled whenever an
                        // administrator ID is present.
                        AddOwnerToCallHandler(pDb, pCxnCallHandlerObjectId, ownerObjectId, Convert.ToInt16(pRow["AdministratorObjectIDType"]));
                    }
                    else
                    {
                        string globalId;
                        if (!CxnHotMode.GetGlobalObjectIdForUserInHotMode(pRow["Administratorobjectid"].ToString(), out globalId))
                        {
                            Logger.Log("(warning) could not resolve user owner for handler - objectid=" + pRow["Administratorobjectid"], true, true);
                        }
                        else
                        {
                            // In hot mode AddOwnerToCallHandler uses the ID as given without
                            // mapping, which is why already-resolved IDs are passed here.
                            AddOwnerToCallHandler(pDb, pCxnCallHandlerObjectId, globalId, Convert.ToInt16(pRow["AdministratorObjectIDType"]));
                        }
                    }
                }
                return;
            }
            else
            {
                if (pRow["Administratorobjectid"].ToString().Length > 0)
                {
                    // Outside hot mode the backup ID is passed, and AddOwnerToCallHandler maps it
                    // using the given type.
                    AddOwnerToCallHandler(pDb, pCxnCallHandlerObjectId, pRow["Administratorobjectid"].ToString(), Convert.ToInt16(pRow["AdministratorObjectIDType"]));
                }

                // The owners table below is read only for Connection backups.
                if (!DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection) return;

                DataTable ownerTable;
                var query = "SELECT * FROM CUC_CallHandlerOwners WHERE CallHandlerObjectID=?";
                var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out ownerTable, false, pRow["ObjectId"].ToString());

                if (!result.Successful)
                {
                    Logger.Log("(error) fetching owners in RestoreCallHandlerOwner on CallHandlers.cs:" + result, true, true);
                    return;
                }

                foreach (var ownerRow in ownerTable.Rows.Cast<DataRow>())
                {

                    // This check decides whether an owner row can be a list. If it passes, a
                    // non-empty UserObjectId wins over DistributionListObjectID and a row with
                    // neither is skipped. Otherwise UserObjectId is added as a user (type 1)
                    // without checking whether it is empty.
                    if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 0, 0, 0) &&
                        DirectoryBackupDatabaseFunctions.BackedupDatabaseRev > 47)
                    {
                        if (!String.IsNullOrEmpty(ownerRow["UserObjectId"].ToString()))
                        {
                            AddOwnerToCallHandler(pDb, pCxnCallHandlerObjectId, ownerRow["UserObjectId"].ToString(), Convert.ToInt16(ownerRow["OwnerType"]));
                        }
                        else if (!String.IsNullOrEmpty(ownerRow["DistributionListObjectID"].ToString()))
                        {
                            AddOwnerToCallHandler(pDb, pCxnCallHandlerObjectId, ownerRow["DistributionListObjectID"].ToString(), Convert.ToInt16(ownerRow["OwnerType"]));
                        }
                    } else 
                    {
                        AddOwnerToCallHandler(pDb, pCxnCallHandlerObjectId, ownerRow["UserObjectId"].ToString(), 1);
                    }

                }
            }
			Logger.LogMethodExit("RestoreCallHandlerOwner", this);
		}

		/// <summary>
		/// Adds one owner. Outside hot mode the owner ID is mapped with the given type, and an
		/// owner that cannot be mapped is skipped with a warning. Destinations at 10.5 or later use
		/// csp_callhandlerownercreate when the backup revision is above 47 or the backup is not a
		/// Connection backup. There, type 1 sets the user, type 2 the distribution list, and any
		/// other type sets neither. Otherwise ownership is granted through csp_policycreate with
		/// the greetings administrator role, always as a user.
		/// </summary>
		private void AddOwnerToCallHandler(ConnectionAdoNetDatabaseFunctions pDb, string pCxnCallHandlerObjectId, string pMdbOwnerObjectId, int pMdbOwnerType=1)
		{
			Logger.LogMethodEntry("AddOwnerToCallHandler", this);
			string newOwnerObjectId;
			if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
			{
				newOwnerObjectId = pMdbOwnerObjectId;
			}
			else if (!DirectoryBackupDatabaseFunctions.GetNewObjectId(pMdbOwnerObjectId, (UnityObjectType)pMdbOwnerType, out newOwnerObjectId, true))
			{
				Logger.Log("(warning) could not find new ObjectID for owner in AddOwnerToCallHandler:" + pMdbOwnerObjectId + " and owner type: "+ (UnityObjectType)pMdbOwnerType, true, true);
                return;
			}

            if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 0, 0, 0) &&
                (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev > 47 ||
                 !DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)) {
                pDb.StartNewCommand("csp_callhandlerownercreate");
                pDb.AddCommandParam("pTargetHandlerObjectID", IfxType.Char, pCxnCallHandlerObjectId, false, true);
                if (pMdbOwnerType == 1) {
                    pDb.AddCommandParam("pUserObjectID", IfxType.Char, newOwnerObjectId, false, true);
                }
                else if (pMdbOwnerType == 2) {
                    pDb.AddCommandParam("pDistributionListObjectId", IfxType.Char, newOwnerObjectId, false, true);
                }
            }
            else {
			    pDb.StartNewCommand("csp_policycreate");
                pDb.AddCommandParam("pTargetHandlerObjectID", IfxType.Char, pCxnCallHandlerObjectId, false, true);
			    pDb.AddCommandParam("pRoleObjectID", IfxType.Char, pDb.GreetingsAdministratorRoleObjectId, false, true);
			    pDb.AddCommandParam("pUserObjectID", IfxType.Char, newOwnerObjectId, false, true);
            }

			string temp;
			// The output value is discarded; only success matters here.
			var dbResult = pDb.ExecuteProc(out temp, "");
			if (!dbResult.Successful) {
				Logger.Log("(error) adding owner in AddOwnerToCallHandler on CallHandlers.cs:" + dbResult, true, true);
                return;
			}
		}

		/// <summary>
		/// Restores the three transfer rules in a fixed order, Alternate, Standard, then Off Hours.
		/// The shared sub-object name is set before each one so the context names the rule being
		/// worked on.
		/// </summary>
		public void RestoreCallHandlerContactRules(string pMdbCallHandlerObjectId, string pCxnCallHandlerObjectId, string pDtmfAccessId)
		{
			Logger.LogMethodEntry("RestoreCallHandlerContactRules", this);
			Logger.Log("    Restoring contact rules for handler");

			DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Alternate transfer rule";
			Logger.Log("        Restoring alternate transfer rule");
            RestoreContactRule("Alternate", pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDtmfAccessId);

			DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Standard transfer rule";
			Logger.Log("        Restoring standard transfer rule");
            RestoreContactRule("Standard", pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDtmfAccessId);

			DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Off Hours transfer rule";
			Logger.Log("        Restoring off hours transfer rule");
            RestoreContactRule("Off Hours", pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDtmfAccessId);
		}

		/// <summary>
		/// Reads the rule with the given alias for the backup handler and applies it with
		/// csp_transferoptionmodify. A missing rule is the default case: Standard is left alone and
		/// the other two are marked expired. More than one match aborts with no changes. A found
		/// rule has its extension rewritten, its expiry, transfer settings and version-gated flags
		/// copied, and its switch mapped.
		/// </summary>
		private void RestoreContactRule(string pContactRuleType, string pMdbCallHandlerObjectId, string pCxnCallHandlerObjectId, string pDtmfAccessId)
		{
			Logger.LogMethodEntry("RestoreContactRule", this);
            var isDefaultRule = false;
			string strExtension = "";
            DataRow pContactRuleRow = null; 
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            DataTable dtMdbContactRule;
            var query = "SELECT * FROM ContactRules WHERE Alias = ? AND ParentObjectID = ?";
            var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out dtMdbContactRule, false, pContactRuleType, pMdbCallHandlerObjectId);

			if (!dbResult.Successful) {
				Logger.Log("(error) fetching rules in RestoreContactRules on CallHandler.cs: " + dbResult, true, true);
                return;
			}

			if (dtMdbContactRule.Rows.Count == 0)
			{
				isDefaultRule = true;
			}
			else
			{
				if (dtMdbContactRule.Rows.Count > 1) {
                    Logger.Log("(error) more than one contact rule found for alias=" + pContactRuleType + " in RestoreContactRules on CallHandlers.cs", true, true);
                    return;
				}

				pContactRuleRow = dtMdbContactRule.Rows[0];

				// Example of the rewrite below: extension "x" with access ID 5001 becomes "5001",
				// which then equals pDtmfAccessId and sets pUsePrimaryExtension, while "9X"
				// becomes "95001". Upper-casing also changes any other letters in the extension.
				strExtension = pContactRuleRow["Extension"].ToString();
				// Allow override for defauly X/x pDtmfAccessId
				strExtension = strExtension.ToUpper().Replace("X", pDtmfAccessId);
			}

            // The command is started before the default-rule check, so the Standard early return
            // has to clear it with ClearProcMonitor.
            db.StartNewCommand("csp_transferoptionmodify");
            db.AddCommandParam("pCallHandlerObjectID", IfxType.Char, pCxnCallHandlerObjectId, false, true);
            db.AddCommandParam("pTransferOptionType", IfxType.VarChar, pContactRuleType, false, true);

			if (isDefaultRule)
			{
				// See CSCtu40335 - handling this more gracefully for connection 7.1 now
				if (pContactRuleType.Equals("Standard"))
				{
                    db.ClearProcMonitor();
					Logger.Log("        Standard transfer rule data not in backup, leaving rule at default");
					return;
				}

				Logger.Log("        Transfer rule data not in backup, disabling base rule");
                // Non-Standard rules missing from the backup are sent only this expired flag along
                // with the handler and rule type.
                db.AddCommandParam("pExpired", IfxType.Boolean, true);
			}
			else
			{
				// A rule with no expiry is sent pExpired false. A rule with an expiry time sends
				// it rounded to the nearest 5 minutes and no pExpired.
				if (String.IsNullOrEmpty(pContactRuleRow["TimeExpires"].ToString()))
				{
                    db.AddCommandParam("pExpired", IfxType.Boolean, false);
				}
				else
				{
                    db.AddCommandParam("pTimeExpires", IfxType.DateTime, (DirectoryBackupDatabaseFunctions.TimeRoundedToNearest5Minutes(pContactRuleRow["TimeExpires"].ToString(), "greeting end date/time")));
				}

                // Force no restriction table checking for the transfer extension
				// Version 7.0 introduce DTMF access ids and CSCto00203 shows how
				//  restrictions are placed on the transfer extension.
				if (GlobalItems.DestinationConnectionServer.IsConnectionVersionAtLeast(7, 0, 1, 0, 18))
				{
                    // pNoRestrictionTableCheck 1 is added only when the destination is 7.0.1.0.18
                    // or later.
                    db.AddCommandParam("pNoRestrictionTableCheck", IfxType.SmallInt, 1, false);
				}

				// See CSCtr26246 - the transfer extension will change based on the DTMF access ID of the handler assuming we
				//   defaulted to X or x originally, in which case we want to tie the value to the source template instead of
				//   having a hard-wired default.
				if (pDtmfAccessId == strExtension)
				{
                    // Set only when the rewritten extension is exactly the access ID, for example
                    // an original "X"; "9X" does not set it.
                    db.AddCommandParam("pUsePrimaryExtension", IfxType.Boolean, true);
				}

                db.AddCommandParam("pAction", IfxType.Integer, pContactRuleRow["Action"].ToString(), false, true);
                db.AddCommandParam("pExtension", IfxType.VarChar, strExtension, false, true);
                db.AddCommandParam("pRNAAction", IfxType.SmallInt, pContactRuleRow["RNAAction"].ToString(), false, true);
                db.AddCommandParam("pTransferAnnounce", IfxType.Boolean, pContactRuleRow["XFerAnnounce"].ToString(), false, true);
                db.AddCommandParam("pTransferConfirm", IfxType.Boolean, pContactRuleRow["XFerConfirm"].ToString(), false, true);
                db.AddCommandParam("pTransferDTDetect", IfxType.Boolean, pContactRuleRow["XFerDTDetect"].ToString(), false, true);
                db.AddCommandParam("pTransferHoldingMode", IfxType.SmallInt, pContactRuleRow["XFerHoldingMode"].ToString(), false, true);
                db.AddCommandParam("pTransferIntroduce", IfxType.Boolean, pContactRuleRow["XFerIntroduce"].ToString(), false, true);
                db.AddCommandParam("pTransferScreening", IfxType.SmallInt, pContactRuleRow["XFerScreening"].ToString(), false, true);
                db.AddCommandParam("pTransferType", IfxType.SmallInt, pContactRuleRow["XferType"].ToString(), false, true);

				// Empty or "0" rings are not sent at all, so only a positive count reaches the
				// procedure.
				if (String.IsNullOrEmpty(pContactRuleRow["XFerRings"].ToString()) ||
				    pContactRuleRow["XFerRings"].ToString().Equals("0"))
				{
					Logger.Log("(informatio) backup had 0 for transfer rings in for a contact rule - parameter being ignored. Rule type=" + pContactRuleType, true, true);
				}
				else
				{
                    db.AddCommandParam("pTransferRings", IfxType.SmallInt, pContactRuleRow["XFerRings"].ToString(), false, true);
				}

				// Play transfer prompt is now positive polarity in Connection 7.1 database, but when backing up a Unity system you
				//	want to treat it as negative.
				if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
				{
                    // Connection backups copy the flag as it is. Non-Connection backups from 4.1
                    // on send its negation, so a stored true becomes pPlayTransferPrompt false.
                    // Older non-Connection backups send nothing.
                    db.AddCommandParam("pPlayTransferPrompt", IfxType.Boolean, pContactRuleRow["PlayTransferWaitPrompt"].ToString(), false, true);
				}
				else if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(4, 1, 0, 0, 0, false))
				{
					bool booPlayTransfer = pContactRuleRow["PlayTransferWaitPrompt"].ToString().ToBool();
                    db.AddCommandParam("pPlayTransferPrompt", IfxType.Boolean, !booPlayTransfer);
				}

				if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, true))
				{
                    // Personal call transfer is copied only for backups at 7.0 or later.
                    db.AddCommandParam("pPersonalCallTransfer", IfxType.Boolean, pContactRuleRow["PersonalCallTransfer"].ToString(), false, true);
				}

                string newSwitchObjectId;
				if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
				{
					// For a Connection backup, an empty switch clears the reference with "NULL",
					// while a failed mapping sends nothing and, as the warning says, the template
					// switch applies.
					if (String.IsNullOrEmpty(pContactRuleRow["MediaSwitchObjectId"].ToString()))
					{
                        db.AddCommandParam("pMediaSwitchObjectID", IfxType.Char, "NULL", false, true);
					}
                    else if (!DirectoryBackupDatabaseFunctions.GetNewObjectId(pContactRuleRow["MediaSwitchObjectId"].ToString(), UnityObjectType.Switch, out newSwitchObjectId, true))
					{
                        if (Debugger.IsAttached) Debugger.Break();
                        Logger.Log("(warning) could not resolve switch reference for this contact rule in RestoreContactRule - defaulting to the template switch reference ", true, true);
					}
					else
					{
                        db.AddCommandParam("pMediaSwitchObjectID", IfxType.Char, newSwitchObjectId, false, true);
					}
				}
				else
				{
					// this would never be null because Unity only has a single switch
					if (String.IsNullOrEmpty(pContactRuleRow["SwitchId"].ToString()))
					{
                        // For non-Connection backups an empty SwitchId is treated the same as a
                        // failed mapping: no switch parameter is sent.
                        if (Debugger.IsAttached) Debugger.Break();
                        Logger.Log("(warning) could not resolve switch reference for this contact rule in RestoreContactRule - defaulting to the template switch reference", true, true);
					}
					else if (!DirectoryBackupDatabaseFunctions.GetNewObjectId(pContactRuleRow["SwitchId"].ToString(), UnityObjectType.Switch, out newSwitchObjectId, true))
					{
                        if (Debugger.IsAttached) Debugger.Break();
                        Logger.Log("(warning) could not resolve switch reference for this contact rule in RestoreContactRule - defaulting to the template switch reference ", true, true);
					}
					else
					{
                        db.AddCommandParam("pMediaSwitchObjectID", IfxType.Char, newSwitchObjectId, false, true);
					}
				}
			}


			// The same execute serves both the expired default and a fully copied rule.
			dbResult = db.ExecuteProc();
			if (!dbResult.Successful) {
				Logger.Log("(error) failed executing stored proc in RestoreContactRule on CallHandlers.cs:" + dbResult, true, true);
			}
		}

		/// <summary>
		/// Restores twelve keys, one per value of i from 0 through 11. Values below
		/// MenuEntryKeyType.Star become their digit as text, and the Star and Pound values become
		/// "*" and "#". Any other value becomes "error", which is still passed on as the key.
		/// </summary>
		public void RestoreCallHandlerMenuEntries(string pMdbCallHandlerObjectId, string pCxnCallHandlerObjectId)
		{
			Logger.LogMethodEntry("RestoreCallHandlerMenuEntries", this);
			Logger.Log("    Restoring handler menu entries", true);

			for (int i = 0; i < 12; i++)
			{
				string strMenuKey;

				if (i < (int)MenuEntryKeyType.Star)
				{
					strMenuKey = i.ToString();
				}
				else if (i == (int)MenuEntryKeyType.Star)
				{
					strMenuKey = "*";
				}
				else if (i == (int)MenuEntryKeyType.Pound)
				{
					strMenuKey = "#";
				}
				else // this should never happen!
				{
					if (Debugger.IsAttached) Debugger.Break();
					strMenuKey = "error";
				}

				Logger.Log(string.Format("        Restoring {0} key menu entry", strMenuKey));
				// Sets the shared sub-object name to the key being restored, for example "menu
				// entry key #".
				DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "menu entry key " + strMenuKey;
                RestoreMenuEntry(strMenuKey, pMdbCallHandlerObjectId, pCxnCallHandlerObjectId);
            }
        }

        /// <summary>
        /// Applies one key's menu entry with csp_menuentrymodify. No backup row resets the key to
        /// action 0 and unlocked, and more than one row aborts. An entry whose action is
        /// GoToMainMenu, or whose conversation is TransferAltContactNumber in any case, is written
        /// with action 7, and after the call succeeds its alternate contact number is restored.
        /// Other entries copy action, lock and translated conversation, and Path actions also
        /// resolve a target handler; if that target cannot be resolved, the key is skipped.
        /// </summary>
        private void RestoreMenuEntry(string pMenuKey, string pMdbCallHandlerObjectId, string pCxnCallHandlerObjectId)
		{
			Logger.LogMethodEntry("RestoreMenuEntry", this);
			string strQuery = "SELECT * FROM MenuEntries WHERE Alias = ? AND ParentObjectID = ?";
            DataTable dtMenuEntry;
		    DataRow drMenuEntry = null; 
            var kbDefaultMenuEntry = false;
			var isAlternateConversationEntry = false;
			string menuEntryObjectId = "";

            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strQuery, out dtMenuEntry, false, pMenuKey, pMdbCallHandlerObjectId);
            if (!dbResult.Successful) {
                Logger.Log("(error) fetching menu entries in RestoreMenuEntry on CallHandlers.cs:" + dbResult, true, true);
                return;
            }

		    if (dtMenuEntry.Rows.Count == 0)
            {
                kbDefaultMenuEntry = true;
            }
            else
            {
                if (dtMenuEntry.Rows.Count > 1) {
                    Logger.Log("(error) more than one menu entry returned in RestoreMenuEntry on CallHandlers.cs", true, true);
                    return;	
                }

				drMenuEntry = dtMenuEntry.Rows[0];
				// Both conditions mark the entry as an alternate-contact entry. The backup menu
				// entry ID is kept for the alternate-number lookup used with backups at 7.0 or
				// later.
				if (drMenuEntry["Action"].ToString().ToInt() == (int)MenuEntryActionType.GoToMainMenu || 
				       drMenuEntry["ConversationName"].ToString().Equals("TransferAltContactNumber",StringComparison.InvariantCultureIgnoreCase))
				{
					isAlternateConversationEntry = true;
					menuEntryObjectId = drMenuEntry["OBjectId"].ToString();
				}
			}

            db.StartNewCommand("csp_menuentrymodify");
            db.AddCommandParam("pCallHandlerObjectID", IfxType.Char, pCxnCallHandlerObjectId, false, true);
			db.AddCommandParam("pTouchtoneKey", IfxType.VarChar, pMenuKey, false, true);

            string pNewObjectId;
			if (kbDefaultMenuEntry)
			{
                db.AddCommandParam("pAction", IfxType.SmallInt, 0, false);
                db.AddCommandParam("pLocked", IfxType.Boolean, false);
			}
			else if (isAlternateConversationEntry)
			{
                db.AddCommandParam("pAction", IfxType.SmallInt, 7, false);
                db.AddCommandParam("pLocked", IfxType.Boolean, drMenuEntry["Locked"].ToString(), false, true);
			}
			else
			{
                string strTargetConversationName = DirectoryBackupDatabaseFunctions.GetConnectionConvNameFromUnityConvName(drMenuEntry["ConversationName"].ToString());

				// If the conversation name translates to empty, no target conversation is sent.
				if (strTargetConversationName.Length > 0)
				{
                    db.AddCommandParam("pTargetConversation", IfxType.VarChar, strTargetConversationName, false, true);
				}

                db.AddCommandParam("pAction", IfxType.SmallInt, drMenuEntry["Action"].ToString(), false, true);
                db.AddCommandParam("pLocked", IfxType.Boolean, drMenuEntry["Locked"].ToString(), false, true);
				// New for version 8, we take advantage of the build in transfer to path
				if (drMenuEntry["Action"].ToString().ToInt() == (int)MenuEntryActionType.Path)
				{
					var menuDestinationObjectType = DirectoryBackupDatabaseFunctions.GetTargetObjectType(drMenuEntry["DestinationObjectIDType"].ToString());

                    // A Path entry with no destination type or ID but with a conversation name is
                    // kept as a conversation target, and the handler target is cleared.
                    if ((menuDestinationObjectType == UnityObjectType.NullType || drMenuEntry["DestinationObjectID"].ToString().Length == 0) && strTargetConversationName.Length > 0)
					{
						// Permits explicit menu entries to/from <conversation> even if we back them up with a destination of 'Path' 
                        db.AddCommandParam("pTargetHandlerObjectID", IfxType.Char, "NULL", false, true);
					}
					else if (DirectoryBackupDatabaseFunctions.GetNewObjectId(drMenuEntry["DestinationObjectID"].ToString(), menuDestinationObjectType, out pNewObjectId, true))
					{
                        db.AddCommandParam("pTargetHandlerObjectID", IfxType.Char, pNewObjectId, false, true);
					}
					else
					{
                        // Drops the started command so it is not left pending, then skips the key
                        // without any update.
                        db.ClearProcMonitor();
                        Logger.Log("(warning) could not resolve the destination ObjectID reference for this menu entry in RestoreMenuEntry. Skipping this menu entry.", true, true);
                        return;
					}
				}
			}

			dbResult = db.ExecuteProc();
			if (!dbResult.Successful) {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) updating menu entry in RestoreMenuEntry on CallHandlers.cs:" + dbResult, true, true);
                return;
			}

			// Only alternate-contact entries need the step below, and only once the menu entry
			// exists on the destination.
			if (!isAlternateConversationEntry) return;

            // Version 7.x onward
            strQuery = "Select ObjectID from vw_menuentry WHERE touchtonekey=? AND CallHandlerObjectId=?";
            // The destination menu entry's ID is looked up by key and handler, because the
            // alternate contact number is attached to that entry on the destination and not to the
            // backup's ID.
            string objectIdForAlternateMenuEntry = db.GetSingleValueFromQuery(strQuery, false, "", pMenuKey, pCxnCallHandlerObjectId);

            // Backups at 7.0 or later read CUC_AlternateContactNumbers by the backup menu entry.
            // Non-Connection backups use the handler administrator's ReferralExtension instead. A
            // Connection backup older than 7.0 gets neither.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, true))
			{
                RestoreAlternateContactNumber_Cxn(objectIdForAlternateMenuEntry, menuEntryObjectId);
			}
			else if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection == false)
			{
				RestoreAlternateContactNumber_Unity(objectIdForAlternateMenuEntry, pMdbCallHandlerObjectId);
			}
		}

		/// <summary>
		/// Joins the backup handler to its administrator subscriber to get ReferralExtension. No
		/// match returns silently, and more than one match logs and returns. The destination
		/// contact number row is found or created, then modified, with the transfer number sent
		/// only when the extension is non-empty.
		/// </summary>
		private void RestoreAlternateContactNumber_Unity(string pCxnMenuEntryObjectId, string pMdbCallHandlerObjectId)
		{
			Logger.LogMethodEntry("RestoreAlternateContactNumber_Unity", this);

            DataTable dtAlternateContactNumbers;
            var query = "SELECT Subscribers.ReferralExtension, CallHandlers.IsPrimary FROM CallHandlers INNER JOIN Subscribers ON CallHandlers.AdministratorObjectID=Subscribers.ObjectID WHERE CallHandlers.ObjectID=?";
            var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out dtAlternateContactNumbers, false, pMdbCallHandlerObjectId);

            if (!dbResult.Successful)
			{
				Logger.Log("(error) fetching data in RestoreAlternateContactNumber_Unity:" + dbResult, true, true);
                return;
			}

			if (dtAlternateContactNumbers.Rows.Count == 0)
			{
				return;
			}
			if (dtAlternateContactNumbers.Rows.Count > 1)
			{
                Logger.Log("(warning) More than one alternate contact number found for the menu entry defined as an alternate transfer in RestoreAlternateContactNumber_Unity - MdbCallHandlerObjectId=" + pMdbCallHandlerObjectId, true, true);
                return;
			}

			DataRow oRow = dtAlternateContactNumbers.Rows[0];
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            // The extension is passed so creation can use it if the row does not exist yet; this
            // source has no display name.
            var strObjectId = GetAlternateContactNumberFromCxnMenuEntry(pCxnMenuEntryObjectId, oRow["ReferralExtension"].ToString(), "");

            db.StartNewCommand("csp_alternatecontactnumbermodify");
            db.AddCommandParam("pObjectID", IfxType.Char, strObjectId, false, true);

			if (oRow["ReferralExtension"].ToString().Length > 0)
			{
                db.AddCommandParam("pTransferNumber", IfxType.VarChar, oRow["ReferralExtension"].ToString(), false, true);
			}

			dbResult = db.ExecuteProc();
			if (!dbResult.Successful)
			{
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) executing proc in RestoreAlternateContactNumber_Unity:" + dbResult, true, true);
            }
		}

		/// <summary>
		/// Reads the backup alternate contact number joined to its menu entry, keyed by the backup
		/// menu entry ID, then finds or creates the destination row and modifies it. Transfer
		/// number and display name are sent only when non-empty, and rings and transfer type only
		/// for backups at 8.0 or later.
		/// </summary>
		private void RestoreAlternateContactNumber_Cxn(string pCxnMenuEntryObjectId, string pMdbMenuEntryObjectId)
		{
			Logger.LogMethodEntry("RestoreAlternateContactNumber_Cxn", this);

            DataTable dtAlternateContactNumbers;
            var query = @"SELECT CUC_AlternateContactNumbers.*, MenuEntries.Alias, MenuEntries.Action, MenuEntries.ParentObjectID 
                          FROM CUC_AlternateContactNumbers 
                          INNER JOIN MenuEntries ON CUC_AlternateContactNumbers.MenuEntryObjectID = MenuEntries.ObjectID 
                          WHERE MenuEntries.ObjectID=?";
            var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out dtAlternateContactNumbers, false, pMdbMenuEntryObjectId);

			if (!dbResult.Successful) {
				Logger.Log("(error) fetching data in RestoreAlternatContactNumber_Cxn:" + dbResult, true, true);
                return;
			}

			if (dtAlternateContactNumbers.Rows.Count == 0) {
                return;
			}
			if (dtAlternateContactNumbers.Rows.Count > 1) {
                Logger.Log("(warning) More than one alternate contact number found for the menu entry defined as an alternate transfer in RestoreAlternateContactNumber_CXN - MDBObjectID=" + pMdbMenuEntryObjectId, true, true);
                return;
			}

			DataRow oRow = dtAlternateContactNumbers.Rows[0];
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            // The backup's number and name are handed over so that a newly created row already
            // carries them.
            var strObjectId = GetAlternateContactNumberFromCxnMenuEntry(pCxnMenuEntryObjectId, oRow["TransferNumber"].ToString(), oRow["DisplayName"].ToString());
			// Set values from backup copy
            db.StartNewCommand("csp_alternatecontactnumbermodify");
            db.AddCommandParam("pObjectID", IfxType.Char, strObjectId, false, true);

			if (oRow["TransferNumber"].ToString().Length > 0)
            {
                db.AddCommandParam("pTransferNumber", IfxType.VarChar, oRow["TransferNumber"].ToString(), false, true);
			}
			if (oRow["DisplayName"].ToString().Length > 0)
			{
                db.AddCommandParam("pDisplayName", IfxType.VarChar, oRow["DisplayName"].ToString(), false, true);
			}

            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(8, 0, 0, 0, 0, true))
			{
                db.AddCommandParam("pTransferRings", IfxType.SmallInt, oRow["TransferRings"].ToString(), false, true);
                db.AddCommandParam("pTransferType", IfxType.SmallInt, oRow["TransferType"].ToString(), false, true);
			}

			dbResult = db.ExecuteProc();
			if (!dbResult.Successful) {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) executing proc in RestoreAlternateContactNumber_Cxn:" + dbResult, true, true);
            }
		}

		/// <summary>
		/// Returns the destination alternate contact number ID for a menu entry, creating the row
		/// if none exists. If creation fails, whatever ExecuteProc put in its out argument is
		/// returned, and the caller still runs its modify call with that value.
		/// </summary>
		private string GetAlternateContactNumberFromCxnMenuEntry(string pCxnMenuEntryObjectId, string pExtension, string pDisplayName)
		{
            Logger.LogMethodEntry("GetAlternateContactNumberFromCxnMenuEntry", this);
            string objectId;
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            // Upgrade support - if we already created the alternate contact number row, grab that and modify object id
			// because the alternate contact number is created as part of the menu entry creation process in Connection
            var query = "SELECT ObjectId FROM vw_AlternateContactNumber WHERE MenuEntryObjectId= ?";
            // An existing row is reused, so running the restore again does not add a second row
            // for the same entry.
            objectId = db.GetSingleValueFromQuery(query, true, "", pCxnMenuEntryObjectId);
            if (!String.IsNullOrEmpty(objectId)) {
                return objectId;
            }

			// Version 7.0 introduced an alternate extension, but it doesn't exist in Connection 5.0(2)
			// CSCtr75800 -- Need to connect the two tables to have an FK constraint satisified, but this same logic
			//   occurred in 4.1
            db.StartNewCommand("csp_alternatecontactnumbercreate");
            db.AddCommandParam("pMenuEntryObjectID", IfxType.Char, pCxnMenuEntryObjectId, false, true);
            // Creation needs a transfer number. An empty pExtension creates the row with "1234",
            // while "5002" creates it with 5002; callers overwrite the number afterwards only when
            // they have a real one.
            db.AddCommandParam("pTransferNumber", IfxType.VarChar, !String.IsNullOrEmpty(pExtension) ? pExtension : "1234", false, true);
			if (!String.IsNullOrEmpty(pDisplayName))
			{
                db.AddCommandParam("pDisplayName", IfxType.VarChar, pDisplayName, false, true);
			}

            var dbResult = db.ExecuteProc(out objectId, "");
			if (!dbResult.Successful) {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) creating entry in GetAlternateContactNumberFromCxnMenuEntry:" + dbResult, true, true);	
            }
            return objectId;
        }

		/// <summary>
		/// Restores greetings in a fixed order: Alternate, Standard, Off Hours, Error, Busy and
		/// Internal, then Holiday only for Connection backups. The shared sub-object name is set
		/// before each greeting.
		/// </summary>
		public void RestoreCallHandlerMessagingRules(string pMdbCallHandlerObjectId, string pCxnCallHandlerObjectId, string pDisplayName)
		{
			Logger.LogMethodEntry("RestoreCallHandlerMessagingRules", this);
			Logger.Log("    Restoring greetings for handler");

			DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Alternate greeting rule";
			Logger.Log("        Restoring alternate greeting rule");
            RestoreGreeting("Alternate", pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDisplayName);

			DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Standard greeting rule";
			Logger.Log("        Restoring standard greeting rule");
            RestoreGreeting("Standard", pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDisplayName);

			DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Off Hours greeting rule";
			Logger.Log("        Restoring off hours greeting rule");
            RestoreGreeting("Off Hours", pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDisplayName);

			DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Error greeting rule";
			Logger.Log("        Restoring error greeting rule");
            RestoreGreeting("Error", pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDisplayName);

			DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Busy greeting rule";
			Logger.Log("        Restoring busy greeting rule");
            RestoreGreeting("Busy", pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDisplayName);

			DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Internal greeting rule";
			Logger.Log("        Restoring internal greeting rule");
            RestoreGreeting("Internal", pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDisplayName);

			if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
			{
				// New greeting in Connection 9.0
				DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Holiday greeting rule";
				Logger.Log("        Restoring holiday greeting rule");
                RestoreGreeting("Holiday", pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDisplayName);
			}
		}

		/// <summary>
		/// For backups at 11.5 or later, video entries are rebuilt first, before the greeting
		/// command starts. The rule is then read from MessagingRules. If it is missing, Standard
		/// and Error are left at their defaults and other types are expired. If present, recorded
		/// streams are queued, then expiry, after-greeting action and target, prompt and reprompt
		/// settings are added, and csp_greetingmodify runs once.
		/// </summary>
		private void RestoreGreeting(string pGreetingType, string pMdbCallHandlerObjectId, string pCxnCallHandlerObjectId, string pDisplayName)
		{
			Logger.LogMethodEntry("RestoreGreeting", this);

			if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(11, 5, 0, 0, 0))
			{
				RestoreGreetingVideoEntries(pGreetingType, pMdbCallHandlerObjectId, pCxnCallHandlerObjectId);
			}
            // Get current greeting rows from backup
            DataTable dtGreetings;
            var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM MessagingRules WHERE Alias= ? AND ParentObjectID = ?", out dtGreetings, false, pGreetingType, pMdbCallHandlerObjectId);

            if (!dbResult.Successful)
			{
				Logger.Log("(error) failed to fetch greeting from backup in RestoreGreeting on CallHandlers.cs:" + dbResult, true, true);
                return;
			}
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            db.StartNewCommand("csp_greetingmodify");
            db.AddCommandParam("pCallHandlerObjectID", IfxType.Char, pCxnCallHandlerObjectId, false, true);
            db.AddCommandParam("pGreetingType", IfxType.VarChar, pGreetingType, false, true);

            if (dtGreetings.Rows.Count == 0)
            {
                // This path returns without ExecuteProc, so the started command has to be cleared.
                if (pGreetingType.ContainedInList("Standard", "Error"))
                {
                    db.ClearProcMonitor();
                    Logger.Log("        Standard or error greeting not found in backup, leaving at defaults");
                    return;
                }

                // Any other greeting type missing from the backup is sent only pExpired 1.
                db.AddCommandParam("pExpired", IfxType.SmallInt, 1, false);
                Logger.Log("        Greeting not found in backup, setting to expired");
			}
            else
            {
			    // Only the first row is used, even when several match.
			    DataRow oMsgRow = dtGreetings.Rows[0];

			    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
			    {
				    // Streams are queued before the modify call runs, and the queued jobs do not
				    // depend on its result.
				    RestoreGreetingStreams_Cxn(pGreetingType, pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDisplayName);
			    }
                else
			    {
				    RestoreGreetingStreams_Unity(pGreetingType, pMdbCallHandlerObjectId, pCxnCallHandlerObjectId, pDisplayName);
			    }

			    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(4, 1, 0, 0, 0, false))
			    {
				    // The backup flag is negated: PlayPleaseRecordPrompt true sends
				    // pPlayRecordMessagePrompt false. Backups older than 4.1 send nothing.
				    db.AddCommandParam("pPlayRecordMessagePrompt", IfxType.Boolean, !oMsgRow["PlayPleaseRecordPrompt"].ToString().ToBool());
			    }

			    // Restore time info
			    if (String.IsNullOrEmpty(oMsgRow["TimeExpires"].ToString()))
			    {
                    // No expiry sends pExpired 0; an expiry time is rounded to the nearest 5
                    // minutes and sent without pExpired.
                    db.AddCommandParam("pExpired", IfxType.SmallInt, 0, false);
			    }
			    else
			    {
                    db.AddCommandParam("pTimeExpires", IfxType.DateTime, (DirectoryBackupDatabaseFunctions.TimeRoundedToNearest5Minutes(oMsgRow["TimeExpires"].ToString(), " greeting end date/time")));
			    }

                db.AddCommandParam("pAfterGreeting_Action", IfxType.SmallInt, oMsgRow["Action"].ToString(), false, true);

			    if (oMsgRow["ConversationName"].ToString().Length > 0)
			    {
                    db.AddCommandParam("pAfterGreeting_TargetConversation", IfxType.VarChar, DirectoryBackupDatabaseFunctions.GetConnectionConvNameFromUnityConvName(oMsgRow["ConversationName"].ToString()), false, true);
			    }

                db.AddCommandParam("pIgnoreDigits", IfxType.Boolean, oMsgRow["IgnoreDigits"].ToString(), false, true);
                db.AddCommandParam("pPlayWhat", IfxType.SmallInt, oMsgRow["PlayWhat"].ToString(), false, true);
                db.AddCommandParam("pRePrompts", IfxType.SmallInt, oMsgRow["RePrompts"].ToString(), false, true);

			    // A delay of 0 or less is not sent.
			    if (oMsgRow["RepromptDelay"].ToString().ToInt() > 0)
			    {
                    db.AddCommandParam("pRepromptDelay", IfxType.SmallInt, oMsgRow["RepromptDelay"].ToString(), false, true);
			    }

			    // Added in Connection 7.0
			    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, true))
			    {
                    db.AddCommandParam("pEnableTransfer", IfxType.Boolean, oMsgRow["EnableTransfer"].ToString(), false, true);
			    }

			    // Only action 2 carries a target. A destination ID is mapped by its type, and a
			    // failed mapping leaves the target out; an empty destination ID clears the target
			    // with "NULL".
			    if (oMsgRow["Action"].ToString().ToInt() == 2) // we are jumping somewhere
			    {
				    if (oMsgRow["DestinationObjectID"].ToString().Length > 0)
				    {
					    string strtargetobjectid;
					    var mdbUnityobjtype = DirectoryBackupDatabaseFunctions.GetTargetObjectType(oMsgRow["DestinationObjectIdType"].ToString());

					    if (!DirectoryBackupDatabaseFunctions.GetNewObjectId(oMsgRow["DestinationObjectId"].ToString(), mdbUnityobjtype, out strtargetobjectid, true))
					    {
                            Logger.Log("(warning) could not resolve the destination ObjectID reference for this messaging rule", true, true);
					    }
					    else
					    {
                            db.AddCommandParam("pAfterGreeting_TargetHandlerObjectID", IfxType.Char, strtargetobjectid, false, true);
					    }
				    }
				    else
				    {
                        db.AddCommandParam("pAfterGreeting_TargetHandlerObjectID", IfxType.Char, "NULL", false, true);
				    }
			    }
			    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(11, 5, 0, 0, 0))
			    {
                    // The personal video recording flag is copied only for backups at 11.5 or
                    // later, the same gate used for video entries above.
                    db.AddCommandParam("pEnablePersonalVideoRecording", IfxType.SmallInt, oMsgRow["EnablePersonalVideoRecording"].ToString(), false, true);
			    }
            }

			dbResult = db.ExecuteProc();
			if (!dbResult.Successful) {
				Logger.Log("(error) executing update proc on RestoreGreeting in CallHandlers.cs:" + dbResult, true, true);
			}
		}

		/// <summary>
		/// Queues one stream job per language row in CUC_GreetingStreams for this handler and
		/// greeting type. Each job's query selects just that language's Greeting column as
		/// StreamFile, and the job carries the language code and stream name.
		/// </summary>
		private void RestoreGreetingStreams_Cxn(string pGreetingType, string pMdbCallHandlerObjectId, string pCxnCallHandlerObjectId, string pDisplayName)
		{
            Logger.LogMethodEntry("RestoreGreetingStreams_Cxn", this);
            // Greeting types that UnityGreetingType does not accept are rejected before any query
            // is built from them.
            if (!UnityGreetingType.IsValidGreeting(pGreetingType))
			{
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) invalid greeting type passed to RestoreGreetingStreams_Cxn:" + pGreetingType, true, true);
                return;
			}
            string query;
            DataTable dtRecordedGreetings;
            // Update support for when StreamName column doesn't exist in the backup database
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev < 44)
			{
                query = "SELECT Greeting, LanguageCode, '' as StreamName FROM CUC_GreetingStreams WHERE CallHandlerObjectID= ? AND GreetingType= ? ";
            }
			else
			{
                query = "SELECT Greeting, LanguageCode, StreamName FROM CUC_GreetingStreams WHERE CallHandlerObjectID= ? AND GreetingType= ? ";
            }
			// 2 Query: Retreive recorded stream info.
            var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out dtRecordedGreetings, false, pMdbCallHandlerObjectId, pGreetingType);
            if (!dbResult.Successful) {
                Logger.Log("(error) fetching greeting info in RestoreGreetingStreams_Cxn on CallHandlers.cs:" + dbResult, true, true);
                return;
            }

			if (dtRecordedGreetings.Rows.Count == 0)
			{
				Logger.Log("        No recorded greeting streams found for this greeting", true, true);
                return;
			}

			// Need a separate entry in the flat directory for each greeting by language
			foreach (DataRow oRow in dtRecordedGreetings.Rows)
			{
			    // A row is skipped only when both values are empty; a row with an empty Greeting
			    // but a StreamName is still queued.
			    if (String.IsNullOrEmpty(oRow["Greeting"].ToString()) && String.IsNullOrEmpty(oRow["StreamName"].ToString())) continue;

			    Logger.Log("        Placing greeting onto queue for language=" + oRow["LanguageCode"], true, true);

			    // The language code is placed unquoted, so it is compared as a number and each job
			    // picks out only its own language row.
			    query =
			        string.Format(
			            "SELECT Greeting as StreamFile FROM CUC_GreetingStreams WHERE CallHandlerObjectId='{0}' AND GreetingType='{1}' AND LanguageCode={2}",
			            pMdbCallHandlerObjectId.Replace("'", "''"), pGreetingType, oRow["LanguageCode"]);
			    _recordedStreams.AddStreamToProcessingQueue(StreamObjectType.Greeting, query, pGreetingType,
			        "Call Handler:" + pDisplayName, pCxnCallHandlerObjectId, UnityObjectType.CallHandler,
			        oRow["LanguageCode"].ToString().ToInt(), oRow["StreamName"].ToString());
			}
		}

		/// <summary>
		/// Non-Connection backups keep one greeting per rule, so a single job is queued using the
		/// destination handler's language. If that language reads as 0, including the "0" default
		/// when the query returns nothing, 1033 is used. Nothing is queued when the rule or its
		/// Greeting value is empty.
		/// </summary>
		private void RestoreGreetingStreams_Unity(string pGreetingType, string pMdbCallHandlerObjectId, string pCxnCallHandlerObjectId, string pDisplayName)
        {
            if (!UnityGreetingType.IsValidGreeting(pGreetingType))
			{
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) invalid greeting type passed to RestoreGreetingStreams_Unity:" + pGreetingType, true, true);
                return;
			}
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            var query = "SELECT Language from vw_CallHandler WHERE ObjectID=?";
            var languageCode = db.GetSingleValueFromQuery(query, false, "0", pCxnCallHandlerObjectId).ToInt();

			if (languageCode == 0)
			{
                Logger.Log("(warning) could not pull language code from target call handler in Connection in RestoreGreetingSTreams_Unity on CallHandlers.cs - defaulting to 1033 for language.", true, true);
				languageCode = 1033;
			}

			// Retreive greeting stream location
            query = "SELECT Greeting FROM MessagingRules WHERE Alias = ? AND ParentObjectID = ?";
            DataTable dtGreetingRow;
            var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(query, out dtGreetingRow, false, pGreetingType, pMdbCallHandlerObjectId);

			if (!dbResult.Successful)
			{
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) fetching greeting rules in RestoreGreetingStreams_Unity on CallHandlers.cs:" + dbResult, true, true);
                return;
			}

			if (dtGreetingRow.Rows.Count == 0)
			{
				Logger.Log("[debug] no greeting record found for this greeting, it must be disabled and excluded", true, true, false, true);
                return;
			}

		    // Column 0 is Greeting, the only column selected.
		    if (String.IsNullOrEmpty(dtGreetingRow.Rows[0][0].ToString()))
			{
				Logger.Log("[debug] no recorded greeting streams found for this greeting", true, true, false, true);
			    return;
			}

			Logger.Log("        Placing greeting onto queue for language=" + languageCode, true, true);
		    query =
		        string.Format(
		            "SELECT Greeting as StreamFile FROM MessagingRules WHERE Alias='{0}' AND ParentObjectID='{1}'", pGreetingType, pMdbCallHandlerObjectId.Replace("'", "''"));
		    _recordedStreams.AddStreamToProcessingQueue(StreamObjectType.Greeting, query, pGreetingType,
             "Call Handler:" + pDisplayName, pCxnCallHandlerObjectId, UnityObjectType.CallHandler,
             languageCode, "");
		}

		/// <summary>
		/// Replaces a greeting's video. It reads VideoEntries for the backup handler and type, then
		/// deletes the destination greeting video for the handler. If the backup has a row, it
		/// deletes any destination video with the same SessionId, creates a new video record and
		/// links it to the greeting with csp_greetingvideocreate. Only the first backup row is
		/// used.
		/// </summary>
		private void RestoreGreetingVideoEntries(string pGreetingType, string pMdbCallHandlerObjectId, string pCxnCallHandlerObjectId)
		{
			Logger.LogMethodEntry("RestoreVideoEntries", this);
			DataTable dtGreetingVideo;
			var unityCmd = "SELECT * FROM VideoEntries WHERE CallHandlerObjectId= ? AND GreetingType = ?";
			var dbResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(unityCmd, out dtGreetingVideo, false, pMdbCallHandlerObjectId, pGreetingType);

			if (!dbResult.Successful)
			{
				Logger.Log("(error) failed to fetch greeting from backup in RestoreGreeting on CallHandlers.cs:" + dbResult, true, true);
				return;
			}
			// Deleting existing greeting video
			DeleteGreetingVideoEntries(pGreetingType, pCxnCallHandlerObjectId);

			if (dtGreetingVideo.Rows.Count == 0)
			{
				Logger.Log("        No video recording found for this user, Leaving it empty", true, true);
				return;
			}

			var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

			var videoRow = dtGreetingVideo.Rows[0];
			// Deleting by session ID before recreating keeps a rerun from leaving two videos with
			// the same session.
			DeleteVideoEntries(videoRow["SessionId"].ToString());

			// Restore Video table attributes
			string newCxnVideoObjectId;
			// The ID returned here is the pVideoObjectId that the greeting video row links to
			// below.
			RestoreVideoTableEntries(videoRow, out newCxnVideoObjectId);

			db.StartNewCommand("csp_greetingvideocreate");
			db.AddCommandParam("pVideoObjectId", IfxType.Char, newCxnVideoObjectId, false, true);
			db.AddCommandParam("pCallHandlerObjectId", IfxType.Char, pCxnCallHandlerObjectId, false, true);
			db.AddCommandParam("pGreetingType", IfxType.VarChar, videoRow["GreetingType"].ToString(), false, true);
			db.AddCommandParam("pLanguageCode", IfxType.Integer, videoRow["LanguageCode"].ToString(), false, true);
			dbResult = db.ExecuteProc();

			if (!dbResult.Successful)
			{
				Logger.Log("(error) executing update proc on RestoreGreeting in CallHandlers.cs:" + dbResult, true, true);
			}
		}

		/// <summary>
		/// Looks up a language code of a greeting video for the handler, filtered by handler only
		/// and not by type. If one is found, it deletes the video for this greeting type with that
		/// language code. An empty result means there is nothing to delete.
		/// </summary>
		private void DeleteGreetingVideoEntries(string pGreetingType, string pCxnCallHandlerObjectId)
		{
			Logger.LogMethodEntry("DeleteGreetingVideoEntries", this);
			const string query = "select languagecode from vw_greetingvideo where callhandlerobjectid = ?";

			string greetingLanguageCode =
				GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(query,
					true, "", pCxnCallHandlerObjectId);

			if (greetingLanguageCode != "")
			{
				var db = GlobalItems.CurrentConnectionServer.DatabaseFunctions;

				db.StartNewCommand("csp_GreetingVideoDelete");
				db.AddCommandParam("pGreetingType", IfxType.VarChar, pGreetingType, false, true);
				db.AddCommandParam("pCallHandlerObjectId", IfxType.Char, pCxnCallHandlerObjectId, false, true);
				db.AddCommandParam("pLanguageCode", IfxType.Char, greetingLanguageCode, false, true);
				DbFetchResult dbResult = db.ExecuteProc();

				if (!dbResult.Successful)
				{
					Logger.Log("(error) deleting matching entry for video greeting on source server: " + dbResult,
						true, true);
				}
				Logger.Log("        Matching entry for video greeting deleted", true, true);
			}
		}

		/// <summary>
		/// Finds a destination video by session ID and deletes it with csp_VideoDelete; if the
		/// lookup comes back empty, nothing happens.
		/// </summary>
		private void DeleteVideoEntries(string sessionIdToDelete)
		{
			Logger.LogMethodEntry("DeleteVideoEntries", this);
			const string query = "select videoobjectid from vw_video where sessionid = ?";

			string objectIdToDelete =
				GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(query,
					true, "", sessionIdToDelete);

			if (objectIdToDelete != "")
			{
				var db = GlobalItems.CurrentConnectionServer.DatabaseFunctions;

				db.StartNewCommand("csp_VideoDelete");
				db.AddCommandParam("pVideoObjectId", IfxType.Char, objectIdToDelete, false, true);
				DbFetchResult dbResult = db.ExecuteProc();

				if (!dbResult.Successful)
				{
					Logger.Log("(error) deleting matching entry for Mediasense on source server: " + dbResult, true,
						true);
				}
				Logger.Log("        Matching entry for Mediasense deleted", true, true);

			}
		}

		/// <summary>
		/// Creates a destination video record from the backup row and returns its new ID through
		/// the pVideoObjectId output parameter. The media server comes from the destination's
		/// vw_mediaserver. If the lookup is empty, the backup's MediaServerObjectId is used
		/// unchanged and a log entry asks for the server to be configured.
		/// </summary>
		private void RestoreVideoTableEntries(DataRow oRow, out string pNewCxnVideoObjectId)
		{
			Logger.LogMethodEntry("RestoreVideoEntries", this);
			// Restore Video table attributes same as backed up
			string newMediaServerObjectId = "";
			string newMediaServerObjectIdDestination =
				GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(
					"select mediaserverobjectid from vw_mediaserver", true, "");
			if (newMediaServerObjectIdDestination == "")
			{
				Logger.Log(
					"No MediaServer found, entring backed up media server, Please configure Media Server specified earlier to run video greetings",
					true, true);
				newMediaServerObjectId = oRow["MediaServerObjectId"].ToString();
			}
			else
			{
				newMediaServerObjectId = newMediaServerObjectIdDestination;
			}
			var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

			db.StartNewCommand("csp_videocreate");
			// Live, session ID and recorded duration are copied from the backup row as they are.
			db.AddCommandParam("pLive", IfxType.SmallInt, oRow["Live"].ToString(), false, true);
			db.AddCommandParam("pMediaServerObjectId", IfxType.Char, newMediaServerObjectId, false, true);
			db.AddCommandParam("pSessionId", IfxType.LVarChar, oRow["SessionId"].ToString(), false, true);
			db.AddCommandParam("pRecordedDuration", IfxType.Integer, oRow["RecordedDuration"].ToString(), false, true);
			DbFetchResult dbResult = db.ExecuteProc(out pNewCxnVideoObjectId, "pVideoObjectId");

			if (!dbResult.Successful)
			{
				Logger.Log("(error) executing update proc on RestoreGreeting in CallHandlers.cs:" + dbResult, true, true);
			}
		}

		#endregion
	}
}
