/*
 * Restores routing rules from a backup database onto the destination Connection server in two
 * passes. The first pass takes selected rules that have no mapped id yet, creates a shell rule for
 * each with csp_RoutingRuleCreate, and writes the returned id back into the backup table's
 * NewObjectId column. The second pass takes selected rules that have a mapped id and updates their
 * top-level settings with csp_RoutingRuleModify. It then deletes the rule's conditions on the
 * destination and recreates them from the backup. Both passes set the shared
 * DirectoryBackupDatabaseFunctions context fields, report progress through the static
 * ObjectStatusUpdate callback, and stop once GlobalItems.UserCancelationRequested is set. The
 * second pass finds only rules that the first pass mapped, so the first pass must run first.
 */
using System;
using System.Data;
using System.Diagnostics;
using IBM.Data.Informix;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    internal class RoutingRule : IDisposable
    {
        /// <summary>
        /// Static, so it is shared by every instance, and each constructor call replaces it. It
        /// receives the display name, the 1-based count of rules handled so far and the total for
        /// the current pass.
        /// </summary>
        public static Action<String, Int32, Int32> ObjectStatusUpdate;
        
        private RecordedStreams _recordedStreams;
        /// <summary>
        /// Both arguments are required, and a null one throws ArgumentException. Because the
        /// callback goes into a static field, the most recently constructed instance sets the
        /// callback that all instances use.
        /// </summary>
        public RoutingRule(Action<String, Int32, Int32> pObjectStatusUpdate, RecordedStreams pRecordedStreams)
        {
            if (pObjectStatusUpdate == null)
            {
                throw new ArgumentException("Null ObjectStatusUpdate action passed to RoutingRule constructor");
            }
            if (pRecordedStreams == null)
            {
                throw new ArgumentException("Null RecordedStreamsTarget instance passed to RoutingRule construcotor");
            }
            ObjectStatusUpdate = pObjectStatusUpdate;
            _recordedStreams = pRecordedStreams;
        }

        /// <summary>
        /// The class holds nothing that needs releasing, so disposal does nothing.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Creates a destination rule for each selected backup rule that has no mapping yet and
        /// records the mapping. It does not set conditions, because those are added in the second
        /// pass once the rule exists.
        /// </summary>
        public void FirstPassRoutingRuleCreation()
        {
            Logger.LogMethodEntry("RestoreRouitngRuleRecordings", this);
            Logger.Log("**** First Pass Creation of Routing Rule****", true, true);

            // Sets the shared object-type context before any lookups run, so that the
            // DirectoryBackupDatabaseFunctions helpers called during this pass see RoutingRule.
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.RoutingRule;
            DataTable routingRuleList;
            // LEN(NewObjectId) < 10 selects rules that are not yet mapped. RuleIndex DESC
            // processes the highest index first.
            DbFetchResult result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, DisplayName FROM CUC_RoutingRules WHERE Selected=TRUE AND LEN(NewObjectId) < 10 ORDER BY RuleIndex DESC", out routingRuleList, false);
            // Unlike the second pass, a fetch failure here sets the global cancellation flag, so
            // the rest of the restore stops as well.
            if (!result.Successful)
            {
                Logger.Log("(error) fetching lists from backup in RestoreRouitngRule on RoutingRule.cs:" + result.ToString(), true, true, false, false, true);
                Logger.Log("Fatal error, exiting restore.", true, true);
                GlobalItems.UserCancelationRequested = true;
                return;
            }
            if (routingRuleList.Rows.Count == 0)
            {
                Logger.Log("    No Routing Rule selected for restore that need to be created as new", true, true);
                return;
            }
            var numToDo = routingRuleList.Rows.Count;
            var doneCount = 0;
            foreach (DataRow dr in routingRuleList.Rows)
            {
                // The counter is incremented before the callback, so progress is 1-based. With 3
                // rules the callback reports 1/3, 2/3 and then 3/3.
                ++doneCount;
                DirectoryBackupDatabaseFunctions.CurrentObjectId = dr["ObjectId"].ToString();
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";
                String DisplayName = dr["DisplayName"].ToString();
                ObjectStatusUpdate(DisplayName, doneCount, numToDo);
                string NewRoutingRuleObjectId;
                CreateNewRoutingRule(dr["ObjectId"].ToString(), DisplayName, out NewRoutingRuleObjectId);
                // CreateNewRoutingRule leaves the id empty on failure. No mapping is then written,
                // so the second pass will not pick up this rule.
                if (String.IsNullOrEmpty(NewRoutingRuleObjectId))
                {
                    Logger.Log("(error) Rouitngrule creation failed.", true, true);
                }
                else
                {
                    // Writing the new id makes LEN(NewObjectId) > 10 true for this row, which is
                    // how the second pass finds it.
                    UpdateMappedObjectIdForRoutingRule(dr["ObjectId"].ToString(), NewRoutingRuleObjectId);
                    Logger.Log("    New routingrule objectid=" + NewRoutingRuleObjectId);
                    DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "CreateRoutingRule Condition";
                }
                // Cancellation is checked only after a rule is fully handled, so the rule in
                // progress always completes.
                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Applies the backed-up settings and conditions to rules that the first pass (or an
        /// earlier run) has already mapped to destination ids.
        /// </summary>
        public void SecondPassRoutingRuleModification()
        {
            Logger.LogMethodEntry("SecondPassRoutingRuleModification",this);
            Logger.Log("**** Second Pass RoutingRule Creation Start ****", true, true);
            DataTable routingRuleList;
            // Only rows whose NewObjectID is longer than 10 characters, that is rules that already
            // have a destination id, are fetched.
            DbFetchResult result =  DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, NewObjectID, DisplayName  FROM CUC_RoutingRules WHERE Selected=TRUE AND LEN(NewObjectID)> 10 ORDER BY RuleIndex DESC", out routingRuleList, false);
            // A fetch failure here only ends this pass; it does not set the cancellation flag.
            if (!result.Successful)
            {
                Logger.Log("(error) fetching data in SecondPassRoutingRuleModification on RoutingRules.cs:" + result.ToString(), true, true);
                return;
            }
            if(routingRuleList == null || routingRuleList.Rows.Count==0)
            {
                Logger.Log("    No RoutingRule that need to be modified included in the backup", true, true);
                return;
            }
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.RoutingRule;
            Logger.Log(String.Format("    Modifying {0} Routing Rule", routingRuleList.Rows.Count), true, true);
            var numToDo = routingRuleList.Rows.Count;
            var doneCount = 0;
            foreach(DataRow dr in routingRuleList.Rows)
            {
                Logger.Log("    Modifying Routing Rule: " + dr["DisplayName"].ToString(), true, true);
                ++doneCount;
                DirectoryBackupDatabaseFunctions.CurrentObjectId = dr["ObjectId"].ToString();
                String DisplayName = dr["DisplayName"].ToString();

                ObjectStatusUpdate(DisplayName, doneCount, numToDo);
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";

                // The top-level update runs before the tenant check, so rules whose conditions are
                // skipped still get their state, type, language and action settings.
                UpdateTopLevelRoutingRuleData(dr["ObjectId"].ToString(), dr["NewObjectId"].ToString());
                //if this is a premodified database and we are restoring to another premodified database.
                if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 0, 0) && GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem)
                {
                    //if machine we are restoring the backup to has no switch(no shared mode) - but we still have tenant shared mode.  This means we are migrating
                    //from one tenant in shared mode to another tenant in shared mode - therefore there shouldn't be any switch set up for the restore machine.
                    if ((DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM Switches") == 0) & (GlobalItems.IsTenantInSharedMode == true))
                    {
                        Logger.Log("(info) you are migrating data from a shared phone system tenant onto another shared phone system tenant. COBRAS will skip importing all routing rule condition's in this case."+
                                    "If you've made custom modifications to the routing rules on the source server for this tenant you will have to make those same changes manually after migration.", true, true);
                        // Skips the condition replacement for this rule and also the cancellation
                        // check below, so the loop continues to the next row.
                        continue;
                    }
                }
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "RoutingRule Condition";

                // Removes every condition the destination rule already has and then recreates the
                // conditions from the backup.
                UpdateConditionToRoutingRule(dr["ObjectId"].ToString(), dr["NewObjectId"].ToString(), dr["DisplayName"].ToString());
                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }

            }
        }
        //pCxnObjectId - this is not the same as objectid from the backup - its the ne wobject id from the cxn server after the initial creation / inserting of the directory object record
        //  this runs during the second phase of xfering - as opposed to the first phase where we are inserting the object/directory records
        private void UpdateTopLevelRoutingRuleData(string pMdbObjectId, string pCxnObjectId)
        {
            Logger.LogMethodEntry("UpdateTopLevelRoutingRuleData",this);

            // Commands are built on the destination server's shared command object, so each
            // StartNewCommand discards the previous command's parameters.
            ConnectionAdoNetDatabaseFunctions db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            DataTable dtblRoutingRule; 
            var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM CUC_RoutingRules WHERE ObjectID=?", out dtblRoutingRule, false, pMdbObjectId);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching data in UpdateTopLevelRoutingRuleData on Routingrule.cs:" + result.ToString(), true, true);
                return;
            }
            // Exactly one backup row is required. Zero or duplicate matches log an error and leave
            // the rule unmodified.
            if (dtblRoutingRule == null || dtblRoutingRule.Rows.Count != 1)
            {
                Logger.Log("(error) unable to find routing rule in backup in UpdateTopLevelRoutingRuleData using ObjectId=" + pMdbObjectId, true, true);
                return;
            }
            DataRow dr =  dtblRoutingRule.Rows[0];

            // Parameters are collected on the current command, and the two helpers below append
            // the language and routing-action parameters before the procedure runs.
            db.StartNewCommand("csp_RoutingRuleModify", true);
            db.AddCommandParam("pObjectId", IfxType.Char, pCxnObjectId, false, true);
            db.AddCommandParam("pState", IfxType.SmallInt, dr["State"].ToString(), false, true);
            db.AddCommandParam("pType", IfxType.SmallInt, dr["Type"].ToString(), false, true);
            db.AddCommandParam("pCallType", IfxType.SmallInt, dr["CallType"].ToString(), false, true);
            db.AddCommandParam("pUndeletable", IfxType.Boolean, dr["Undeletable"].ToString(), false, true);
            AddHandlerLanguageParameters(db, dr);
            AddRoutingRuleSendCallActionParameters(db, dr);

            result = db.ExecuteProc();
            if (!result.Successful)
            {
                Logger.Log("(error) updating interviewer on UpdateTopLevelRoutingRuleData on  RoutingRule.cs:" + result.ToString(), true, true);
            }
        }

        /// <summary>
        /// Adds language parameters to the current command, and the result depends on whether the
        /// backup came from Connection. For a Connection backup, both Use flags are always sent,
        /// and a code is added only if it is non-empty and installed. For any other backup, an
        /// empty code sends LanguageCode "NULL" with UseCallLanguage 1. An installed code sends the
        /// code with UseCallLanguage 0. A code that is not installed adds neither parameter and
        /// logs a warning.
        /// </summary>
        private void AddHandlerLanguageParameters(ConnectionAdoNetDatabaseFunctions pDb, System.Data.DataRow pRow)
        {
            Logger.LogMethodEntry("AddHandlerLanguageParameters", this);
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                pDb.AddCommandParam("pUseCallLanguage", IfxType.Boolean, pRow["UseCallLanguage"].ToString(), false, true);
                pDb.AddCommandParam("pUseDefaultLanguage", IfxType.Boolean, pRow["UseDefaultLanguage"].ToString(), false, true);
                if (String.IsNullOrEmpty(pRow["LanguageCode"].ToString()))
                {
                    // With no code, the two Use flags already added decide the language.
                    Logger.Log("    Empty language value encountered for routing rule , deferring to UseCallLanguage and UseDefaultLanguage", true, true);
                    return;
                }
                if (GlobalItems.DestinationConnectionServer.IsLanguageInstalled(pRow["LanguageCode"].ToString()))
                {
                    pDb.AddCommandParam("pLanguagecode", IfxType.Integer, pRow["LanguageCode"].ToString(), false, true);
                    return;
                }
                Logger.Log("(warning) language for this routing rule for this backup is not installed on the Connection server.  Language=" + pRow["Languagecode"].ToString(), true, true);
            }
            else
            {
                if (String.IsNullOrEmpty(pRow["LanguageCode"].ToString()))
                {
                    pDb.AddCommandParam("pLanguageCode", IfxType.Integer, "NULL", false, true);
                    // Here UseCallLanguage is a SmallInt value, while the Connection branch passes
                    // the backed-up flag as Boolean.
                    pDb.AddCommandParam("pUseCallLanguage", IfxType.SmallInt, 1, false);

                    return;
                }
                if (GlobalItems.DestinationConnectionServer.IsLanguageInstalled(pRow["LanguageCode"].ToString()))
                {
                    pDb.AddCommandParam("pLanguageCode", IfxType.Integer, pRow["LanguageCode"].ToString(), false, true);
                    pDb.AddCommandParam("pUseCallLanguage", IfxType.SmallInt, 0, false);
                    return;
                }
                Logger.Log("(warning) language for this routing rule for this backup is not installed on the Connection server.  Language=" + pRow["Languagecode"].ToString(), true, true);
            }
        }

        /// <summary>
        /// Adds the routing action parameters. Action 2 (send call) targets either a conversation
        /// or a mapped handler. Actions 8 and 1 are passed through unchanged, and any other value
        /// is replaced by 1 with a warning.
        /// </summary>
        private void AddRoutingRuleSendCallActionParameters(ConnectionAdoNetDatabaseFunctions pDb, System.Data.DataRow pRow)
        {
            Logger.LogMethodEntry("AddRoutingRuleSendCallActionParameters", this);
            if (pRow["Route_Action"].ToString().ToInt() == 2) //sendcall
            {
                string ConnectionConversation;
                //if target handler id field is null or blank and the conversation field has a value.
                if (pRow["Route_TargetHandlerObjectId"].ToString().Length < 10 &
                    pRow["Route_TargetConversation"].ToString().Length > 0)
                {
                    // Translates the backed-up conversation name into the destination's name
                    // before it is sent.
                    ConnectionConversation = DirectoryBackupDatabaseFunctions.GetConnectionConvNameFromUnityConvName(pRow["Route_TargetConversation"].ToString());
                    pDb.AddCommandParam("pRoute_TargetConversation", IfxType.VarChar, ConnectionConversation, false, true);
                    pDb.AddCommandParam("pRoute_Action", IfxType.Integer, 2.ToString(), false, true);
                    pDb.AddCommandParam("pRoute_TargetHandlerObjectID", IfxType.Char, "NULL", false, true);
                }
                else if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["Route_TargetHandlerObjectId"].ToString(), DirectoryBackupDatabaseFunctions.GetTargetObjectType(pRow["Route_TargetHandlerObjectType"].ToString(),true), out var targetObjectId, true))
                {
                    // Reached only when the handler id maps to a destination id. If the id does
                    // not map, no routing parameters are added at all for this send-call rule.
                    pDb.AddCommandParam("pRoute_TargetHandlerObjectId", IfxType.Char, targetObjectId, false, true);
                    pDb.AddCommandParam("pRoute_Action", IfxType.Integer, 2, false);
                    ConnectionConversation = DirectoryBackupDatabaseFunctions.GetConnectionConvNameFromUnityConvName(pRow["Route_TargetConversation"].ToString());
                    // When the conversation name does not resolve, the handler and action are
                    // already added, so the rule is still modified without a conversation.
                    if (String.IsNullOrEmpty(ConnectionConversation))
                    {
                        Logger.Log("(warning) could not resolve conversation name in AddrouitngRulesendcallActionParameters on Rouitngrule.cs:" + pRow["Route_TargetConversation"].ToString(), true, true);
                        return;
                    }
                    pDb.AddCommandParam("pRoute_TargetConversation", IfxType.VarChar, ConnectionConversation, false, true);
                }
            }
            else if( IntExtensions.ContainedInList( pRow["Route_Action"].ToString().ToInt(), new int[]{8, 1}))
            {
                // Values 8 and 1 are passed on as the backed-up text.
                pDb.AddCommandParam("pRoute_Action", IfxType.Integer, pRow["Route_Action"].ToString(), false, true);
            }
            else
            {
                Logger.Log("(warning) invalid after message action type encountered in AddrouitngRulesendcallActionParameters in Rouitngrule.cs, defaulting to hangup:"+pRow["Route_Action"].ToString(), true, true);
                pDb.AddCommandParam("pRoute_Action", IfxType.Integer, 1, false);
            }
        }

        /// <summary>
        /// Creates destination conditions for a rule from the backup's condition rows. The operand
        /// is converted by parameter code. Codes 1, 2 and 3 keep the stored string. Code 7 maps a
        /// schedule id and code 9 maps a switch id. Code 5 and any unknown code skip that
        /// condition. The out value ends as the id of the last condition created.
        /// </summary>
        private void AddConditionToRoutingRule(String pMdbObjectId, String pCxnObjectId, string pRoutingRuleDisplayName, out string strNewRouitngconditionobjectid)
        {
            Logger.LogMethodEntry("AddConditionToRoutingRule",this);
            // Initialised so that the caller sees an empty id when there are no rows or the fetch
            // fails.
            strNewRouitngconditionobjectid = "";
            DataTable dtblConditions;
            var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM CUC_RoutingRuleConditions WHERE RoutingRuleObjectID=?", out dtblConditions, false, pMdbObjectId);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching data in AddConditionToRoutingRule on Routingrule.cs:" + result.ToString(), true, true);
                return;
            }
            if (dtblConditions == null || dtblConditions.Rows.Count == 0)
            {
                Logger.Log("(warning) No rouitng rule condition found in the backup for this rouitng rule", true, true);
                return;
            }
            ConnectionAdoNetDatabaseFunctions db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            foreach (DataRow dr in dtblConditions.Rows)
            {
                // Reset for each row. A row with an empty parameter keeps an empty operand and is
                // still created.
                string databaseKey = string.Empty;
                if (!String.IsNullOrEmpty(dr["parameter"].ToString()))
                {
                    Logger.Log("Getting object id for selected parameter", true, true);
                   //If we are restoring a rule whose parameter value is Caller ID, Calling Phone Number, System Call - the operand value is a string and not a objectId.
                   //We don't have to convert it. Restore normally
                    switch (dr["parameter"].ToString())
                    {
                        case "1":
                        case "2":
                        case "3":
                            databaseKey = dr["operandvalue"].ToString();
                            break;
                        case "7":
                            // The backed-up schedule id is replaced with the destination schedule
                            // id recorded during the schedule restore.
                            DirectoryBackupDatabaseFunctions.GetNewObjectId(dr["operandvalue"].ToString(), UnityObjectType.Schedules, out databaseKey, true);
                            break;
                        case "9":
                            DirectoryBackupDatabaseFunctions.GetNewObjectId(dr["operandvalue"].ToString(), UnityObjectType.Switch, out databaseKey, true);
                            break;
                        case "5":
                            Logger.Log(string.Concat("(warning) Routing rule: ", pRoutingRuleDisplayName, "; no support for using 'port' values as a routing rule condition. Skipping condition..."), true, true);
                            // continue skips only this condition, and the rule's remaining
                            // conditions are still created.
                            continue;
                        default :
                            
                            // Breaks into an attached debugger so that unknown parameter codes can
                            // be examined. Without a debugger, the condition is just logged and
                            // skipped.
                            if (System.Diagnostics.Debugger.IsAttached)
                            {
                                System.Diagnostics.Debugger.Break();
                            }
                            Logger.Log("(information) invalid object type encountered in Getting operandvalue is not supported on routingrule.cs. Skipping it.", true, true);
                            continue;

                    }
                    
                }
                db.StartNewCommand("csp_RoutingRuleConditionCreate", true);
                db.AddCommandParam("pRoutingRuleObjectId", IfxType.VarChar, pCxnObjectId, false, true);
                db.AddCommandParam("pOperandValue", IfxType.VarChar, databaseKey, false, true);
                db.AddCommandParam("pOperator", IfxType.Integer, dr["Operator"].ToString(), false, true);
                db.AddCommandParam("pparameter", IfxType.Integer, dr["parameter"].ToString(), false, true);
                // The procedure's pObjectId output overwrites the out value on every row, so it
                // holds the last created condition's id.
                result = db.ExecuteProc(out strNewRouitngconditionobjectid, "pObjectId");
                
                if (!result.Successful)
                {
                    Logger.Log("(error) executing proc in AddCondiitonRouitngRule in RoutingRule.cs:" + result.ToString(), true, true);
                }
            }
        }
        //This function creates a new dummy recordset in the table we select in the directory table.
        //This is done so on second run foreign key relationship constraint issues are not raised.
        private void CreateNewRoutingRule(String pMdbObjectId, String pDisplayName, out string pNewObjectId)
        {
            // Set empty first so that every early return reports failure to
            // FirstPassRoutingRuleCreation, which checks for an empty id.
            pNewObjectId = "";
            Logger.LogMethodEntry("CreateNewRoutingRule",this);
            String NewObjectId;
            ConnectionAdoNetDatabaseFunctions db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            DataTable dtblRoutingRule;
            var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM CUC_RoutingRules WHERE ObjectID=?", out dtblRoutingRule, true, pMdbObjectId);

            // If the fetch failed, the short-circuit stops the row count from being read.
            if (!result.Successful || dtblRoutingRule.Rows.Count != 1)
            {
                Logger.Log("(error) finding RoutingRule in CreateNewRoutingRule on Routingrule.cs:" + result.ToString(), true, true);
                return;
            }

            var dr = dtblRoutingRule.Rows[0];
            Logger.Log("    Creating Routingrule=" + dr["DisplayName"], true, true);
            db.StartNewCommand("csp_RoutingRuleCreate", true);
            // Uses the display name passed by the caller rather than the fetched row's value.
            db.AddCommandParam("pDisplayName", IfxType.VarChar, pDisplayName, false, true);
            // The search space is chosen in this order: a mapped NewSearchSpaceObjectId in the
            // row, then the mapping lookup for the backed-up id, then the template's default
            // search space.
            if (!String.IsNullOrEmpty(dr["NewSearchSpaceObjectId"].ToString()))
            {
                db.AddCommandParam("pSearchSpaceObjectId", IfxType.Char, dr["NewSearchSpaceObjectId"].ToString(), false, true);
            }
            else
            {
                // This branch runs only when NewSearchSpaceObjectId is empty, so the lookup is
                // made with the backed-up search space id.
                if (DirectoryBackupDatabaseFunctions.GetNewObjectId(dr["SearchSpaceObjectId"].ToString(), UnityObjectType.Searchspace, out string strNewSearchSpaceObjectId, true))
                {
                    db.AddCommandParam("pSearchSpaceObjectId", IfxType.Char, strNewSearchSpaceObjectId, false, true);
                }
                else
                {
                    // The warning and debugger break happen only for Connection backups. Other
                    // backups fall back to the default search space without a warning.
                    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                    {
                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }
                        Logger.Log("(warning) unable to find mapped search space objectId for rouitng rule - using default partition for new interviewers", true, true);
                    }
                    db.AddCommandParam("pSearchSpaceObjectId", IfxType.Char, FormChooseTemplates.Default.GetSearchSpaceObjectId, false, true);
                }
            }

            result=db.ExecuteProc(out NewObjectId, "pObjectId");
            if (!result.Successful)
            {
                Logger.Log("(error) creating interviewer in CreateRoutingRule on RoutingRule.cs:" + result.ToString(), true, true);
            }

            // The caller treats an empty value as failure, so the returned id is what decides
            // whether a mapping is written.
            pNewObjectId = NewObjectId;
            
        }

        /// <summary>
        /// Records the destination id against the backup rule's id in the backup database.
        /// Parameters are passed as new id then backup id, matching the order of the two
        /// placeholders. A failed update is only logged, which leaves the rule unmapped for the
        /// second pass.
        /// </summary>
        public static void UpdateMappedObjectIdForRoutingRule(String pMdbObjectId, String pVmNewObjectid)
        {
            if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CUC_ROutingRules SET NewObjectId=? WHERE ObjectId=?", pVmNewObjectid, pMdbObjectId))
            {
                Logger.Log("(error) updating newObjectID mapping in UpdateMappedObjectIdForRoutingRule on Routingrule.cs", true, true);
            }
        }

        /// <summary>
        /// Replaces the destination rule's conditions in two steps: it first deletes every
        /// condition currently attached to the new rule id, then recreates them from the backup.
        /// Deleting first keeps reruns from adding duplicate conditions. A failed delete is logged,
        /// and the loop goes on to the rest.
        /// </summary>
        private void UpdateConditionToRoutingRule(String pMdbObjectId, String pCxnObjectId, string pRoutingRuleDisplayName)
        {
            Logger.LogMethodEntry("UpdateConditionToRoutingRule",this);

            DataTable dtblRoutingRuleConditions;

            const string cuc7UpdateConditionToRouitngRule = "SELECT ObjectID FROM vw_RoutingRuleCondition WHERE RoutingRuleObjectId=?";
            ConnectionAdoNetDatabaseFunctions db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            DbFetchResult result;
            // Queries the destination server, not the backup, using the destination rule id.
            result = db.FillDataTableBlocking(cuc7UpdateConditionToRouitngRule, out dtblRoutingRuleConditions, false, pCxnObjectId);
            Logger.Log("        " + dtblRoutingRuleConditions.Rows.Count.ToString() + " Routing rule condition detail entries being removed from existing routing rule.", true, true);
            foreach (DataRow dr in dtblRoutingRuleConditions.Rows)
            {
                const string cuc7sp_RoutingRuleConditionDelete = "csp_RoutingRuleConditionDelete";
                db.StartNewCommand(cuc7sp_RoutingRuleConditionDelete, true);
                // Column 0 is ObjectID, the only column the query selects.
                db.AddCommandParam("pObjectID", IfxType.Char, dr[0].ToString(), false, true);
                result = db.ExecuteProc();
                if (!result.Successful)
                {
                    Logger.Log("(error) deleting VM schedule detail in UpdateExistingSchedule_Cuc on RoutingRule.cs:" + result.ToString(), true, true);
                }
            }
            string strNewRouitngconditionobjectid;
            // The returned condition id is not needed here; the call only ensures the conditions
            // are recreated.
            AddConditionToRoutingRule(pMdbObjectId, pCxnObjectId, pRoutingRuleDisplayName,out strNewRouitngconditionobjectid);
        }
    }
}
