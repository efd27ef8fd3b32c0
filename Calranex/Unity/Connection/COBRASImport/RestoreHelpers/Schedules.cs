/*
 * Restores schedules and holiday schedules from a backup database into the destination Connection
 * server. For each backed-up schedule, RestoreSchedules looks for a target schedule with the same
 * name, ignoring case. If one is found, it replaces that schedule's detail items; if not, it
 * creates a schedule, a schedule set and the member map joining them through stored procedures,
 * then writes the new id back into the backup's NewObjectId columns. Connection backups copy
 * detail rows as they are, while Unity backups turn per-day bit blobs of 15-minute slots into
 * start/end detail items. Holiday exclusions are only linked for holidays whose
 * CUC_Schedules.NewObjectID is already filled in, and RestoreHolidays_Cuc is what fills it, so
 * holidays need to be restored first for that linkage to happen. Progress goes through the shared
 * static callback, and the current object context is set on DirectoryBackupDatabaseFunctions
 * before each object is processed.
 */
namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    #region Using Directives.

    using Calranex.Utility;
    using System;
    using System.Data;

    using IBM.Data.Informix;

    #endregion

    #region Class: Schedules : IDisposable

    /// <summary>
    /// Handles the restore of COBRAS backups related to the various kinds of schedules Connection can have.
    /// </summary>
    public class Schedules : IDisposable
    {
        /// <summary>
        /// Progress callback shared by every instance because it is static; each constructor call
        /// overwrites it, so the most recently constructed Schedules instance decides where
        /// progress goes. It is invoked with the object's display name, its 1-based position and
        /// the total count.
        /// </summary>
        public static Action<string , Int32 , Int32> ObjectStatusUpdate;

        /// <summary>
        /// Rejects a null callback up front, because both restore loops call
        /// ObjectStatusUpdate.Invoke on every row without checking it for null.
        /// </summary>
        public Schedules(Action<string , Int32 , Int32> pObjectStatusUpdate)
        {
            if (pObjectStatusUpdate == null)
            {
                throw new ArgumentException("Null ObjectStatusUpdate action passed to Schedules constructor");
            }
            ObjectStatusUpdate = pObjectStatusUpdate;
        }

        /// <summary>
        /// Holds no unmanaged resources; the DataTables each method fills are disposed inside that
        /// method instead.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Restores all selected schedules from source backup.
        /// </summary>
        public void RestoreSchedules()
        {
            Logger.LogMethodEntry("RestoreSchedules" , this);
            Logger.Log("**** Restoring System Schedules ****" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
            // Sets the shared object-type context on the backup functions before any rows are
            // read, so every later backup query in this pass runs with Schedules as the current
            // type.
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.Schedules;

            String queryString;
            // Connection backups join each selected schedule set to its non-excluded member, so
            // every row also carries that member's ScheduleObjectID. A set with several included
            // members would produce one row per member. Unity backups have no member map, so only
            // the Schedules table is read.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                queryString = "SELECT Schedules.*,CUC_ScheduleSetMemberMap.ScheduleObjectID FROM Schedules INNER JOIN CUC_ScheduleSetMemberMap on " + "CUC_ScheduleSetMemberMap.ScheduleSetObjectID=Schedules.ObjectId WHERE Schedules.Selected=TRUE AND " + "CUC_ScheduleSetMemberMap.Exclude=FALSE";
            }
            else
            {
                queryString = "SELECT Schedules.* FROM Schedules WHERE Schedules.Selected=TRUE";
            }

            DataTable mdbSchedulesDataTable;
            // Blocking fetch from the backup database; the result carries success/failure and its
            // ToString is used for logging.
            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(queryString , out mdbSchedulesDataTable);
            // Failing to read the schedule list is treated as fatal for the whole restore: the
            // global cancel flag is raised instead of just skipping schedules.
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) fetching schedules from backup in RestoreSchedules on Schedles.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : true);
                Logger.Log("Fatal error, exiting restore." , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                GlobalItems.UserCancelationRequested = true;
                mdbSchedulesDataTable.Dispose();
                return;
            }

            // An empty selection is normal and not an error; the method only logs and returns, so
            // none of the loop's lookups or writes run.
            if (mdbSchedulesDataTable.Rows.Count <= 0)
            {
                Logger.Log("    No schedules selected for restore" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                mdbSchedulesDataTable.Dispose();
                return;
            }

            // Total and running counter feed the progress callback, e.g. the third of eight rows
            // reports (name, 3, 8).
            Int32 totalObjects = mdbSchedulesDataTable.Rows.Count;
            Int32 currentObject = 0;

            // These ids are declared outside the loop but reset at the top of every pass, so an id
            // from the previous row can never reach the detail check at the bottom of the loop.
            String vmNewScheduleSetObjectId = "";
            String vmNewScheduleObjectId = "";

            foreach (DataRow mdbScheduleRow in mdbSchedulesDataTable.Rows)
            {
                vmNewScheduleSetObjectId = "";
                vmNewScheduleObjectId = "";
                currentObject++;
                // Sets the per-object context on the backup functions before any other work on
                // this row, so anything logged or recorded for this row is tied to its backup
                // ObjectId.
                DirectoryBackupDatabaseFunctions.CurrentObjectId = mdbScheduleRow["ObjectId"].ToString();
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";

                // A rename entered in the backup wins over the original name. For example,
                // DisplayName "Weekdays" with an empty NewDisplayName gives "Weekdays", while
                // NewDisplayName "Weekdays Main" gives "Weekdays Main". This chosen name drives
                // both the progress text and the existence check on the target.
                String oldDisplayName = mdbScheduleRow["NewDisplayName"].ToString().Length > 0 ? mdbScheduleRow["NewDisplayName"].ToString() : mdbScheduleRow["DisplayName"].ToString();
                ObjectStatusUpdate.Invoke(oldDisplayName , currentObject , totalObjects);

                // Matching is by display name only. On a match, vmNewScheduleObjectId receives the
                // target vw_Schedule ObjectId, which the detail check after this branch relies on.
                if (DoesScheduleExistInConnection(oldDisplayName , out vmNewScheduleObjectId))
                {
                    Logger.Log("    Updating schedule " + oldDisplayName , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);

                    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                    {
                        // The update helpers receive the NewObjectID already stored on the backup
                        // row, which they treat as the target schedule set id, together with the
                        // backup ObjectID.
                        UpdateExistingSchedule_Cuc(mdbScheduleRow["NewObjectID"].ToString() , mdbScheduleRow["ObjectID"].ToString());
                        // After the detail items are replaced, the holidays that the backed-up set
                        // excluded are added to the target set as excluded members.
                        AddHolidaySchedule_Cuc(mdbScheduleRow["NewObjectID"].ToString() , mdbScheduleRow["ObjectID"].ToString());
                    }
                    else
                    {
                        // Unity backups have no holiday exclusions, so only the detail items are
                        // rebuilt from the day blobs.
                        UpdateExistingSchedule_Unity(mdbScheduleRow["NewObjectID"].ToString() , mdbScheduleRow["ObjectID"].ToString() , oldDisplayName);
                    }
                }
                else
                {
                    Logger.Log("    Creating schedule " + oldDisplayName , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);

                    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                    {
                        // Creates the schedule, its schedule set and the member map. The new set
                        // id comes back through the out parameter and stays empty if an early step
                        // fails.
                        CreateSelectedSchedule_Cuc(mdbScheduleRow["ObjectID"].ToString() , out vmNewScheduleSetObjectId);
                        AddHolidaySchedule_Cuc(vmNewScheduleSetObjectId , mdbScheduleRow["ObjectID"].ToString());
                    }
                    else
                    {
                        // The Unity path receives the display name chosen above because the
                        // creation procedures take the name directly rather than reading it from
                        // the backup.
                        CreateSelectedSchedule_Unity(mdbScheduleRow["ObjectID"].ToString() , oldDisplayName , out vmNewScheduleSetObjectId);
                    }

                    // An empty set id is the only failure signal the create methods return, so it
                    // decides whether the id mapping is written back.
                    if (String.IsNullOrEmpty(vmNewScheduleSetObjectId))
                    {
                        Logger.Log("(error) schedule creation failed." , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                    }
                    else
                    {
                        if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                        {
                            // Records the new set id against the backup Schedules ObjectId. With
                            // the default pIsScheduleID false, the backup member map is searched
                            // by schedule set id.
                            UpdateMappedObjectIdForSchedule(mdbScheduleRow["ObjectID"].ToString() , vmNewScheduleSetObjectId);
                        }
                        else
                        {
                            UpdateMappedObjectIdForSchedule(mdbScheduleRow["ObjectID"].ToString() , vmNewScheduleSetObjectId);
                        }
                        Logger.Log("    New schedule objectid=" + vmNewScheduleSetObjectId , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                    }
                }

                //need to check for existence of at least one schedule detail item - if schedule has no detail, CUCM unexpectedly gives
                //all callers the opening greeting - code to insert a dummy schedule detail (active on no days)
                if (!String.IsNullOrEmpty(vmNewScheduleObjectId))
                {
                    // This branch is taken only when the schedule already existed, so the target
                    // schedule id is already known. The dummy detail has an empty day string,
                    // which sets no day flags, and start and end both at midnight, so its start
                    // and end minutes are 0 and 0.
                    if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetCount("SELECT COUNT(*) FROM vw_scheduledetail WHERE scheduleobjectid=?" , vmNewScheduleObjectId) == 0)
                    {
                        AddScheduleDetailItem_Unity(vmNewScheduleObjectId , "" , DateTime.Parse("12:00am") , DateTime.Parse("12:00am") , false , "Empty schedule detail");
                    }
                }
                else
                {
                    // For a newly created schedule, the helper first resolves the set's member
                    // schedule id into vmNewScheduleObjectId and then counts its details. The
                    // short-circuit skips the check entirely when creation left the set id empty.
                    if (!String.IsNullOrEmpty(vmNewScheduleSetObjectId) && !DoesScheduleContainAtLeastOneDetail(vmNewScheduleSetObjectId , out vmNewScheduleObjectId))
                    {
                        AddScheduleDetailItem_Unity(vmNewScheduleObjectId , "" , DateTime.Parse("12:00am") , DateTime.Parse("12:00am") , false , "Empty schedule detail");
                    }
                }
            }

            // The table is disposed only after the loop, because the rows being enumerated belong
            // to it.
            mdbSchedulesDataTable.Dispose();
            Logger.LogMethodExit("RestoreSchedules" , this);
        }

        /// <summary>
        /// Determines if the specified schedule set contains at least one schedule detail item.  Called to check for all newly created schedule sets, and also when an schedule is already present in the target database, in which case pObjectId returns the objectId of the Schedule bound to the specified schedule set
        /// </summary>
        private Boolean DoesScheduleContainAtLeastOneDetail(String pCxnScheduleSetObjectId , out String pCxnScheduleObjectId)
        {
            // Resolves the set's member schedule from the target's member map. The out parameter
            // is filled before the count, so the caller gets the schedule id even when the method
            // returns false.
            String queryString = "SELECT scheduleObjectId FROM vw_ScheduleSetMembermap WHERE schedulesetobjectid=?";
            pCxnScheduleObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(queryString , true , "" , pCxnScheduleSetObjectId);

            queryString = "SELECT COUNT(*) FROM vw_scheduledetail WHERE scheduleobjectid=?";
            // Counts detail rows for that schedule on the target. Zero means call processing would
            // have no detail to evaluate, which is why the caller adds a placeholder.
            Int32 results = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetCount(queryString , pCxnScheduleObjectId);
            if (results == 0)
            {
                Logger.Log("    (info) unity schedule contained no schedule details - adding a dummy schedule detail that's active for no days to match call processing behavior" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
            }

            // Any count of 1 or more counts as having details; only exactly 0 returns false.
            return results > 0;
        }

        /// <summary>
        /// Determines if a schedule with the specified display name is present in the target database.
        /// </summary>
        private Boolean DoesScheduleExistInConnection(String pDisplayName , out String pObjectId)
        {
            // Cleared first, so every false return, including the fetch-failure path, hands the
            // caller an empty id.
            pObjectId = "";
            DataTable currentSchedulesDataTable;
            // Case-insensitive match: the target side is lowered with fn_tolower and the search
            // value with ToLower after QuerySafe, so "Weekdays" matches an existing "WEEKDAYS".
            DbFetchResult fetchResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT ObjectId FROM vw_Schedule WHERE fn_tolower(DisplayName)=?" , out currentSchedulesDataTable , false , pDisplayName.QuerySafe().ToLower());
            // A failed lookup returns false, which RestoreSchedules and RestoreHolidays_Cuc both
            // treat as "not present" and respond to by creating a new schedule.
            if (!fetchResult.Successful)
            { 
                Logger.Log("(error) in DoesScheduleExistInConnection on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return false;
            }

            // Exactly one match is required. Zero matches, or several that differ only in case
            // (e.g. "Weekdays" and "WEEKDAYS" giving 2 rows), both return false.
            if (currentSchedulesDataTable.Rows.Count == 1)
            {
                pObjectId = currentSchedulesDataTable.Rows[0][0].ToString();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the backup database with the new scheduleset objectid associated with the other objectid, which could be a scheduleset or a schedule
        /// </summary>
        public static void UpdateMappedObjectIdForSchedule(String pMdbScheduleObjectId , String pVmNewScheduleObjectid , Boolean pIsScheduleID = false)
        {
            // Static so it can be called without a Schedules instance; it touches only the backup
            // database.
            string queryString;

            // In briefcase and tenant-related restore modes, the mapping is written straight onto
            // the Schedules row with the given id and the method returns. The member-map lookup
            // and the CUC_Schedules update below are skipped.
            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                queryString = "UPDATE Schedules SET NewObjectId=? WHERE ObjectId=?";
                if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery(queryString , pVmNewScheduleObjectid , pMdbScheduleObjectId))
                {
                    Logger.Log("(error) updating newObjectID mapping in UpdateMappedObjectIdForSchedule on Schedules.cs" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                }
                return;
            }

            // Chooses the direction of the lookup: given a schedule id, find the set that holds
            // it; otherwise, given a set id, find its member schedule. RestoreSchedules always
            // uses the default, so it takes the second form.
            if (pIsScheduleID)
            {
                queryString = "Select ScheduleSetObjectId FROM CUC_ScheduleSetMemberMap WHERE ScheduleObjectId=?";
            }
            else
            {
                queryString = "Select ScheduleObjectId FROM CUC_ScheduleSetMemberMap WHERE ScheduleSetObjectId=?";
            }
            // The looked-up id, not the passed one, becomes the key of the Schedules update below.
            String scheduleObjectId = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(queryString , true , "" , pMdbScheduleObjectId);

            // A missing member-map row pauses in the debugger only when one is attached; otherwise
            // it is just logged. The method then goes on to the CUC_Schedules update anyway.
            if (String.IsNullOrEmpty(scheduleObjectId))
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Log("(warning) ScheduleSetObjectId not found in membersetMemberMap by objectId=" + pMdbScheduleObjectId , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
            }
            else
            {
                queryString = "UPDATE Schedules SET NewObjectId=? WHERE ObjectId=?";
                // The new target id is stored on the Schedules row found through the member map;
                // failure is logged and not returned to the caller.
                if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery(queryString , pVmNewScheduleObjectid , scheduleObjectId))
                {
                    Logger.Log("(error) updating newObjectID mapping in UpdateMappedObjectIdForSchedule on Schedules.cs" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                }
            }

            // Runs whenever the restore-mode branch did not return, keyed on the id that was
            // passed in. This fills CUC_Schedules.NewObjectId, the column that
            // AddHolidaySchedule_Cuc reads when linking holidays.
            queryString = "UPDATE CUC_Schedules SET NewObjectId=? WHERE ObjectId=?";
            if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery(queryString , pVmNewScheduleObjectid , pMdbScheduleObjectId))
            {
                Logger.Log("(error) updating newObjectID mapping for hot mode in UpdateMappedObjectIdForSchedule on Schedules.cs" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
            }
        }

        #region CUC Specific Functions

        /// <summary>
        /// Inserts a new schedule, and unless it is a holiday schedule also a scheduleset mapped to it, based on the specified object id in the CUC backup.
        /// </summary>
        private void CreateSelectedSchedule_Cuc(String pMdbObjectId , out String pNewScheduleSetObjectId , Boolean pIsConnectionHolidaySchedule = false)
        {
            // All stored-procedure calls in this method go through this one destination-functions
            // object, so each StartNewCommand replaces the command built before it.
            ConnectionAdoNetDatabaseFunctions cxnDatabaseFunctions = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            Logger.LogMethodEntry("CreateSelectedCUCSchedule" , this);

            DirectoryBackupDatabaseFunctions.CurrentObjectId = pMdbObjectId;
            // Cleared first, so every early return tells the caller that creation failed.
            pNewScheduleSetObjectId = "";

            String mdbScheduleObjectid;
            String queryString;
            DbFetchResult fetchResult;
            DataTable dataTable;

            // A holiday id already is a CUC_Schedules ObjectId. A regular schedule's id is a
            // Schedules (set) id, which the other branch turns into the matching CUC_Schedules row
            // through the shared DisplayName.
            if (pIsConnectionHolidaySchedule)
            {
                mdbScheduleObjectid = pMdbObjectId;
                queryString = "SELECT * FROM CUC_Schedules WHERE ObjectId=?";
            }
            else
            {
                queryString = "SELECT CUC_Schedules.ObjectID FROM CUC_Schedules INNER JOIN Schedules ON CUC_Schedules.DisplayName=Schedules.DisplayName WHERE Schedules.OBjectID=?";
                fetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(queryString , out dataTable , true , pMdbObjectId);
                // The name join must give exactly one row. No match, or several CUC_Schedules rows
                // with the same name, stops creation with an empty out id.
                if (!fetchResult.Successful || dataTable.Rows.Count != 1)
                {
                    Logger.Log("(error) fetching existing schedule set data in CreateSelectedCUCSchedule on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                    return;
                }
                mdbScheduleObjectid = dataTable.Rows[0][0].ToString(); //schedule object id
                // The second query also brings in the set's NewDisplayName so that a rename
                // carries over to the new schedule.
                queryString = "SELECT CUC_Schedules.*,Schedules.NewDisplayName FROM CUC_Schedules INNER JOIN Schedules ON Schedules.DisplayName=CUC_Schedules.DisplayName WHERE CUC_Schedules.ObjectID=?";
            }

            fetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(queryString , out dataTable , true , mdbScheduleObjectid);
            // Both branches share this fetch, and both require exactly one row before any
            // procedure runs.
            if (!fetchResult.Successful || dataTable.Rows.Count != 1)
            {
                Logger.Log("(error) fetching existing schedule data in CreateSelectedCUCSchedule on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            String newDisplayName = "";
            // The holiday query does not join Schedules, so the holiday check is made first and
            // holidays always take DisplayName. Regular schedules take NewDisplayName when it is
            // non-empty.
            if (!pIsConnectionHolidaySchedule && dataTable.Rows[0]["NewDisplayName"].ToString().Length > 0)
            {
                newDisplayName = dataTable.Rows[0]["NewDisplayName"].ToString();
            }
            else
            {
                newDisplayName = dataTable.Rows[0]["DisplayName"].ToString();
            }

            Logger.Log("Creating schedule:" + newDisplayName , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
            // csp_schedulecreate is built parameter by parameter. Dates and the holiday flag are
            // copied from the backup row as strings, and the schedule is owned by the target's
            // primary location.
            cxnDatabaseFunctions.StartNewCommand("csp_schedulecreate" , true);
            cxnDatabaseFunctions.AddCommandParam("pOwner_LocationObjectID" , IfxType.LVarChar , cxnDatabaseFunctions.PrimaryLocationObjectId , false , true);
            cxnDatabaseFunctions.AddCommandParam("pDisplayName" , IfxType.VarChar , newDisplayName , false , true);
            cxnDatabaseFunctions.AddCommandParam("pEndDate" , IfxType.Date , dataTable.Rows[0]["EndDate"].ToString() , false , true);
            cxnDatabaseFunctions.AddCommandParam("pIsHoliday" , IfxType.SmallInt , dataTable.Rows[0]["IsHoliday"].ToString() , false , true);
            cxnDatabaseFunctions.AddCommandParam("pStartDate" , IfxType.Date , dataTable.Rows[0]["StartDate"].ToString() , false , true);

            // The tenant id parameter is added only in tenant target modes when the server is
            // 10.5.2 or later. The single & evaluates both operands, so the version check runs in
            // every mode.
            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) & GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10 , 5 , 2 , 0 , 0))
            {
                cxnDatabaseFunctions.AddCommandParam("pTenantObjectId" , IfxType.LVarChar , GlobalItems.CurrentTenantObjectId , false , true);
            }

            String newObjectid;
            // On success, newObjectid holds the created schedule's ObjectId, which every later
            // step in this method uses.
            fetchResult = cxnDatabaseFunctions.ExecuteProc(out newObjectid);
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) creating new schedule in CreateSelectedCUCSchedule on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            //copy the schedule details from cuc backup to Connection
            AddScheduleDetailItems_Cuc(newObjectid , mdbScheduleObjectid , false);

            if (pIsConnectionHolidaySchedule)
            {
                //no need to create a scheduleset - there isn't a concept of a "holiday schedule set" in Connection
                Logger.Log("    Holiday created." , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                // Holidays have no schedule set, so the schedule id itself is returned through the
                // set-id out parameter, which the caller then stores as the holiday's mapping.
                pNewScheduleSetObjectId = newObjectid;
                return;
            }

            // The set takes the same display name as the schedule; the tenant rule for it is the
            // same one used for the schedule.
            cxnDatabaseFunctions.StartNewCommand("csp_schedulesetcreate" , true);
            cxnDatabaseFunctions.AddCommandParam("pOwner_LocationObjectID" , IfxType.LVarChar , GlobalItems.DestinationConnectionServer.PrimaryLocationObjectId , false , true);
            cxnDatabaseFunctions.AddCommandParam("pDisplayName" , IfxType.VarChar , newDisplayName , false , true);

            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) & GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10 , 5 , 2 , 0 , 0))
            {
                cxnDatabaseFunctions.AddCommandParam("pTenantObjectId" , IfxType.LVarChar , GlobalItems.CurrentTenantObjectId , false , true);
            }

            // The out parameter is filled directly by the procedure, so from here on a non-empty
            // value may reach the caller even if a later step fails.
            fetchResult = cxnDatabaseFunctions.ExecuteProc(out pNewScheduleSetObjectId);
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) creating new schedule set in CreateSelectedCUCSchedule on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            // Joins the new schedule to the new set. No pExclude is sent, so the schedule is added
            // as an included member.
            cxnDatabaseFunctions.StartNewCommand("csp_ScheduleSetMemberMapCreate" , true);
            cxnDatabaseFunctions.AddCommandParam("pScheduleObjectID" , IfxType.LVarChar , newObjectid , false , true);
            cxnDatabaseFunctions.AddCommandParam("pScheduleSetObjectID" , IfxType.LVarChar , pNewScheduleSetObjectId , false , true);
            fetchResult = cxnDatabaseFunctions.ExecuteProc();
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) mapping schedule and schedule set in CreateSelectedCUCSchedule on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                // The set id has already been assigned at this point, so this return still leaves
                // the caller with a non-empty id.
                return;
            }

            // Servers older than 10.5.2 cannot take the pTenantObjectId parameter used above. For
            // them, tenant ownership of the new set is recorded through
            // csp_TenantAttributeMappingCreate with attribute type 3 instead.
            if (!GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10 , 5 , 2 , 0 , 0))
            {
                if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                {
                    String scratchString = "";

                    //map the schedulesetobjectid in tenantattributemaps so it's assigned to the specified tenant
                    cxnDatabaseFunctions.StartNewCommand("csp_TenantAttributeMappingCreate" , true);
                    cxnDatabaseFunctions.AddCommandParam("pAttributeObjectId" , IfxType.LVarChar , pNewScheduleSetObjectId , false , true);
                    cxnDatabaseFunctions.AddCommandParam("pAttributeType" , IfxType.Integer , 3 , false);
                    cxnDatabaseFunctions.AddCommandParam("pTenantObjectId" , IfxType.LVarChar , GlobalItems.CurrentTenantObjectId , false , true);
                    fetchResult = cxnDatabaseFunctions.ExecuteProc(out scratchString);
                    if (!fetchResult.Successful)
                    {
                        Logger.Log("(error) creating new schedule set in CreateSelectedCUCSchedule on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                        // As with the member-map step, the set id is already in the out parameter
                        // when this return runs.
                        return;
                    }
                }
            }

            Logger.Log("    Schedule created" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
        }

        /// <summary>
        /// Updates a schedule that exists in target database, and is being restored using a Connection backup.  The existing schedule detail entries are removed and the ones from the backup are added.
        /// </summary>
        private void UpdateExistingSchedule_Cuc(String pVmScheduleSetObjectId , String pMdbScheduleObjectId , Boolean pNotificationSchedule = false)
        {
            String mdbScheduleObjectid;
            String queryString;

            Logger.LogMethodEntry("UpdateExistingSchedule_Cuc" , this);

            ConnectionAdoNetDatabaseFunctions cxnDatabaseFunctions = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            // When pNotificationSchedule is true the given id is used directly as the
            // CUC_Schedules id; RestoreSchedules always leaves it false.
            if (pNotificationSchedule)
            {
                mdbScheduleObjectid = pMdbScheduleObjectId;
            }
            else
            {
                // Turns the backup Schedules (set) id into the CUC_Schedules id by matching
                // display names, the same join used by CreateSelectedSchedule_Cuc.
                queryString = "SELECT CUC_Schedules.ObjectID FROM CUC_Schedules INNER JOIN Schedules ON CUC_Schedules.DisplayName=Schedules.DisplayName WHERE Schedules.OBjectID=?";
                mdbScheduleObjectid = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(queryString , true , "" , pMdbScheduleObjectId);

                // Without a backup schedule id there is nothing to copy, so the method stops
                // before deleting anything on the target.
                if (String.IsNullOrEmpty(mdbScheduleObjectid))
                {
                    if (System.Diagnostics.Debugger.IsAttached)
                    {
                        System.Diagnostics.Debugger.Break();
                    }
                    Logger.Log("(error) in UpdateExistingSchedule_Cuc on Schedules.cs - no row found in CUC_Schedules inner joined with Schedules on Schedules.ObjectID=" + pMdbScheduleObjectId , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                    return;
                }
            }

            DataTable dataTable;
            queryString = "SELECT * FROM CUC_Schedules WHERE ObjectID=?";
            // Only the success of this fetch is checked, and it happens before any target change,
            // so a failed read leaves the existing schedule untouched.
            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(queryString , out dataTable , true , mdbScheduleObjectid);
            if (!fetchResult.Successful)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Log("(error) in UpdateExistingSchedule_Cuc on Schedules.cs - no row found in CUC_Schedules where Schedules.ObjectID=" + mdbScheduleObjectid + ", " + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            // Finds the target set's included member (exclude=0), which is the schedule whose
            // detail items get replaced; excluded holiday members are not picked.
            queryString = "SELECT ScheduleObjectID FROM vw_ScheduleSetMemberMap WHERE exclude=0 AND ScheduleSetObjectId=?";
            String targetScheduleobjectid = cxnDatabaseFunctions.GetSingleValueFromQuery(queryString , true , "" , pVmScheduleSetObjectId);
            if (String.IsNullOrEmpty(targetScheduleobjectid))
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Log("(error) in UpdateExistingSchedule_Cuc on Schedules.cs - could not find scheduleset map to schedule using ScheduleObjectId= " + pVmScheduleSetObjectId , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            //delete all schedule detail entries for the schedule
            queryString = "SELECT ObjectID FROM vw_ScheduleDetail WHERE ScheduleObjectID=?";
            DataTable existingScheduleDetailDataTable;
            // The existing detail ids are gathered first and then deleted one at a time through
            // csp_scheduledetaildelete.
            cxnDatabaseFunctions.FillDataTableBlocking(queryString , out existingScheduleDetailDataTable , false , targetScheduleobjectid);
            Logger.Log("        " + existingScheduleDetailDataTable.Rows.Count.ToString() + " schedule detail entries being removed from existing schedule." , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
            foreach (DataRow dataRow in existingScheduleDetailDataTable.Rows)
            {
                cxnDatabaseFunctions.StartNewCommand("csp_scheduledetaildelete" , true);
                cxnDatabaseFunctions.AddCommandParam("pObjectID" , IfxType.LVarChar , dataRow[0].ToString() , false , true);
                // A failed delete is logged and the loop goes on, so some old detail items can
                // remain next to the copied ones.
                fetchResult = cxnDatabaseFunctions.ExecuteProc();
                if (!fetchResult.Successful)
                {
                    Logger.Log("(error) deleting VM schedule detail in UpdateExistingSchedule_Cuc on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                }
            }

            //copy the schedule details from cuc backup to Connection
            AddScheduleDetailItems_Cuc(targetScheduleobjectid , mdbScheduleObjectid , false);

            Logger.Log("    Schedule updated." , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
        }

        /// <summary>
        /// Copies schedule detail items from the specified CUC schedule in the backup to a Connection schedule.
        /// </summary>
        /// <param name="pCheckForDuplicateNames">When true, detail items whose subject already exists on the Connection schedule are skipped</param>
        private void AddScheduleDetailItems_Cuc(String pVmScheduleObjectId , String pMdbScheduleSetObjectId , Boolean pCheckForDuplicateNames)
        {
            ConnectionAdoNetDatabaseFunctions cxnDatabaseFunctions = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            Logger.LogMethodEntry("AddScheduleDetailItems_Cuc" , this);
            // The id passed in is matched against CUC_ScheduleDetail.ScheduleObjectID, so callers
            // supply a CUC_Schedules ObjectId here despite the parameter name.
            String queryString = "SELECT * FROM CUC_ScheduleDetail WHERE CUC_ScheduleDetail.ScheduleObjectID=?";

            DataTable dataTable;
            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(queryString , out dataTable , false , pMdbScheduleSetObjectId);
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) fetching schedule detail in AddScheduleDetailItems_Cuc on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            // A backup schedule with no details adds nothing here. In RestoreSchedules, the later
            // detail check then adds the placeholder item.
            if (dataTable.Rows.Count < 1)
            {
                Logger.Log("(warning) no schedule details found for schedule in backup, not illegal but unusual" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            foreach (DataRow dataRow in dataTable.Rows)
            {
                // Only the holiday merge path turns this on. A subject that already exists on the
                // target schedule, compared case-insensitively, is skipped, so running the restore
                // again does not duplicate holiday entries.
                if (pCheckForDuplicateNames && ScheduleDetailSubjectExistsInConnection(pVmScheduleObjectId , dataRow["Subject"].ToString()))
                {
                    Logger.Log("        Schedule detail item already exists in Connection for schedule - skipping adding it again:" + dataRow["Subject"] , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                    continue;
                }

                // Every detail column is copied across as a string: dates as Date, times as
                // Integer, and each day flag as SmallInt.
                cxnDatabaseFunctions.StartNewCommand("csp_ScheduleDetailCreate" , true);
                cxnDatabaseFunctions.AddCommandParam("pEndDate" , IfxType.Date , dataRow["EndDate"].ToString() , false , true);
                cxnDatabaseFunctions.AddCommandParam("pEndTime" , IfxType.Integer , dataRow["EndTime"].ToString() , false , true);
                cxnDatabaseFunctions.AddCommandParam("pStartDate" , IfxType.Date , dataRow["StartDate"].ToString() , false , true);
                cxnDatabaseFunctions.AddCommandParam("pStartTime" , IfxType.Integer , dataRow["StartTime"].ToString() , false , true);
                cxnDatabaseFunctions.AddCommandParam("pScheduleObjectID" , IfxType.LVarChar , pVmScheduleObjectId , false , true);
                cxnDatabaseFunctions.AddCommandParam("pSubject" , IfxType.NVarChar , dataRow["Subject"].ToString() , false , true);
                cxnDatabaseFunctions.AddCommandParam("pIsActiveFriday" , IfxType.SmallInt , dataRow["IsActiveFriday"].ToString() , false , true);
                cxnDatabaseFunctions.AddCommandParam("pIsActiveSaturday" , IfxType.SmallInt , dataRow["IsActiveSaturday"].ToString() , false , true);
                cxnDatabaseFunctions.AddCommandParam("pIsActiveSunday" , IfxType.SmallInt , dataRow["IsActiveSunday"].ToString() , false , true);
                cxnDatabaseFunctions.AddCommandParam("pIsActiveMonday" , IfxType.SmallInt , dataRow["IsActiveMonday"].ToString() , false , true);
                cxnDatabaseFunctions.AddCommandParam("pIsActiveTuesday" , IfxType.SmallInt , dataRow["IsActiveTuesday"].ToString() , false , true);
                cxnDatabaseFunctions.AddCommandParam("pIsActiveWednesday" , IfxType.SmallInt , dataRow["IsActiveWednesday"].ToString() , false , true);
                cxnDatabaseFunctions.AddCommandParam("pIsActiveThursday" , IfxType.SmallInt , dataRow["IsActiveThursday"].ToString() , false , true);
                String scratchString;
                // The new detail id is not needed; a failure is logged and the remaining rows are
                // still processed.
                fetchResult = cxnDatabaseFunctions.ExecuteProc(out scratchString);
                if (!fetchResult.Successful)
                {
                    Logger.Log("(error) failed creating schedule detail in AddScheduleDetailItems_Cuc on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                }
            }
        }

        /// <summary>
        /// Restores future holiday schedules - holidays don't use schedulesets to link to one or more schedules.
        /// </summary>
        public void RestoreHolidays_Cuc()
        {
            Logger.LogMethodEntry("RestoreHolidays_CUC" , this);
            Logger.Log("**** Restoring System Holidays ****" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);

            // Only Connection backups have a CUC_Schedules table, so Unity backups skip holidays
            // entirely.
            if (!DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                Logger.Log("    Backup is not of Connection - skipping holiday restore" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            // Switches the shared object-type context so that holiday rows are tied to the holiday
            // type rather than the regular schedule type.
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.HolidaySchedule;

            DataTable dataTable;
            // Every holiday in the backup is read; unlike the schedule query, there is no Selected
            // filter.
            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM CUC_Schedules WHERE IsHoliday=TRUE" , out dataTable);
            // Here a fetch failure only logs and returns; the global cancel flag is not raised as
            // it is in RestoreSchedules.
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) fetching holidays from backup in RestoreHolidays_CUC on Schedles.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : true);
                dataTable.Dispose();
                return;
            }

            if (dataTable.Rows.Count <= 0)
            {
                Logger.Log("    No holidays to restore" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                dataTable.Dispose();
                return;
            }

            Int32 totalObjects = dataTable.Rows.Count;
            Int32 currentObject = 0;
            // Both called methods clear their out parameter before doing any work, so values from
            // the previous holiday do not carry over even though these are not reset in the loop.
            String targetConnectionScheduleObjectId = "";
            String targetConnectionScheduleSetObjectId = "";

            foreach (DataRow mdbHolidayScheduleRow in dataTable.Rows)
            {
                currentObject++;
                DirectoryBackupDatabaseFunctions.CurrentObjectId = mdbHolidayScheduleRow["ObjectId"].ToString();
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";

                String displayName = mdbHolidayScheduleRow["DisplayName"].ToString();
                ObjectStatusUpdate.Invoke(displayName , currentObject , totalObjects);

                // Holidays are matched by their original DisplayName only; there is no rename
                // column for them here.
                if (DoesScheduleExistInConnection(displayName , out targetConnectionScheduleObjectId))
                {
                    Logger.Log("    Holiday schedule already present in target database " + displayName , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                    // For a holiday that already exists, backup entries are merged in: existing
                    // items are kept, and backup items whose subject is already present are
                    // skipped.
                    AddScheduleDetailItems_Cuc(targetConnectionScheduleObjectId , mdbHolidayScheduleRow["ObjectId"].ToString() , true);
                    // Records the existing target schedule id so that schedule sets restored
                    // afterwards can add this holiday as an exclusion.
                    UpdateHolidayScheduleObjectIdMapping(targetConnectionScheduleObjectId , mdbHolidayScheduleRow["ObjectID"].ToString());
                }
                else
                {
                    Logger.Log("    Creating schedule " + displayName , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                    // Passes the holiday flag, so no schedule set is created and the out parameter
                    // receives the new schedule id.
                    CreateSelectedSchedule_Cuc(mdbHolidayScheduleRow["ObjectID"].ToString() , out targetConnectionScheduleSetObjectId , true);
                    if (String.IsNullOrEmpty(targetConnectionScheduleSetObjectId))
                    {
                        Logger.Log("(error) holiday creation failed." , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                    }
                    else
                    {
                        // The mapping is written only on success, so a failed holiday leaves
                        // NewObjectId empty and is later skipped by AddHolidaySchedule_Cuc.
                        UpdateHolidayScheduleObjectIdMapping(targetConnectionScheduleSetObjectId , mdbHolidayScheduleRow["ObjectID"].ToString());
                        Logger.Log("    New holiday schedule objectid=" + targetConnectionScheduleSetObjectId , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                    }
                }
            }

            dataTable.Dispose();
            Logger.LogMethodExit("RestoreHolidays_CUC" , this);
        }

        /// <summary>
        /// Adds the holiday schedules that the backed up schedule set excludes to the Connection schedule set as excluded members.
        /// </summary>
        private void AddHolidaySchedule_Cuc(String pCxnScheduleSetObjectId , String pMdbScheduleSetObjectId)
        {
            Logger.LogMethodEntry("AddHolidaySchedule_CUC" , this);
            // Reads the holiday members that the backed-up set marks as excluded (Exclude=TRUE).
            String queryString = "SELECT ScheduleObjectId FROM CUC_ScheduleSetMemberMap WHERE ScheduleSetObjectId=? AND Exclude=TRUE";

            DataTable dataTable;
            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(queryString , out dataTable , false , pMdbScheduleSetObjectId);
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) fetching data in AddHolidaySchedule_CUC:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            ConnectionAdoNetDatabaseFunctions cxnDatabaseFunctions = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

            foreach (DataRow dataRow in dataTable.Rows)
            {
                // Turns each backup holiday id into its target id through the NewObjectID written
                // by UpdateHolidayScheduleObjectIdMapping. A holiday with no mapping yet is
                // skipped without a message.
                String vmHolidayScheduleObjectid = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT NewObjectID from CUC_Schedules WHERE ObjectID=?" , true , "" , dataRow["ScheduleObjectId"].ToString());
                if (!String.IsNullOrEmpty(vmHolidayScheduleObjectid))
                {
                    cxnDatabaseFunctions.StartNewCommand("csp_ScheduleSetMemberMapCreate" , true);
                    cxnDatabaseFunctions.AddCommandParam("pScheduleObjectID" , IfxType.LVarChar , vmHolidayScheduleObjectid , false , true);
                    cxnDatabaseFunctions.AddCommandParam("pScheduleSetObjectID" , IfxType.LVarChar , pCxnScheduleSetObjectId , false , true);
                    // Adds the holiday as an excluded member, which is how a set in the target
                    // marks the holiday's dates.
                    cxnDatabaseFunctions.AddCommandParam("pExclude" , IfxType.SmallInt , true);
                    // The result is not checked, so a failed mapping is neither logged nor
                    // reported back.
                    cxnDatabaseFunctions.ExecuteProc();
                }
            }
        }

        /// <summary>
        /// Stores the target holiday schedule id in the backup's CUC_Schedules.NewObjectId.
        /// AddHolidaySchedule_Cuc looks holidays up through this column, and a failure here is only
        /// logged.
        /// </summary>
        private void UpdateHolidayScheduleObjectIdMapping(String pCxnObjectId , String pMdbObjectId)
        {
            if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CUC_Schedules SET NewObjectId=? WHERE ObjectId=?" , pCxnObjectId , pMdbObjectId))
            {
                Logger.Log("(error) updating newObjectID mapping in UpdateHolidayScheduleObjectIdMapping on Schedules.cs" , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
            }
        }

        #endregion //CUC

        #region CUP Specific Functions

        /// <summary>
        /// Inserts a new scheduleset and schedule, based on the specified object id in the Unity backup
        /// </summary>
        private void CreateSelectedSchedule_Unity(String pMdbScheduleObjectId , String pDisplayName , out String pNewScheduleSetObjectId)
        {
            ConnectionAdoNetDatabaseFunctions cxnDatabaseFunctions = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            Logger.LogMethodEntry("CreateSelectedSchedule_Unity" , this);
            pNewScheduleSetObjectId = "";

            DataTable dataTable;
            // The backup Schedules ObjectId is the same key as the UnitySchedules ObjectID, which
            // lets the join match rows one to one.
            String searchValue = pMdbScheduleObjectId;
            String queryString = "SELECT UnitySchedules.*, Schedules.NewDisplayName FROM UnitySchedules INNER JOIN Schedules ON Schedules.ObjectId=UnitySchedules.ObjectID WHERE Schedules.ObjectID=?";

            // Only the success of this fetch is checked; the day blobs themselves are read again
            // later by AddScheduleDetailItems_Unity.
            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(queryString , out dataTable , true , searchValue);
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) fetching backedup schedule info in CreateSelectedSchedule_Unity:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            // Unity schedules carry no dates or holiday flag, so only the location, the name and
            // possibly the tenant are sent.
            cxnDatabaseFunctions.StartNewCommand("csp_schedulecreate" , true);
            cxnDatabaseFunctions.AddCommandParam("pOwner_LocationObjectID" , IfxType.LVarChar , GlobalItems.DestinationConnectionServer.PrimaryLocationObjectId , false , true);
            cxnDatabaseFunctions.AddCommandParam("pDisplayName" , IfxType.VarChar , pDisplayName , false , true);

            // Unlike the Connection path, the tenant id is added here only for
            // StandalonetoTenantBackup mode on servers 10.5.2 or later.
            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup & GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10 , 5 , 2 , 0 , 0))
            {
                cxnDatabaseFunctions.AddCommandParam("pTenantObjectId" , IfxType.LVarChar , GlobalItems.CurrentTenantObjectId , false , true);
            }

            String newObjectid;
            fetchResult = cxnDatabaseFunctions.ExecuteProc(out newObjectid);
            // A failed schedule create is the only step that returns early; it leaves the out id
            // empty.
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) adding new schedule in CreateSelectedSchedule_Unity on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                pNewScheduleSetObjectId = "";
                return;
            }

            cxnDatabaseFunctions.StartNewCommand("csp_schedulesetcreate" , true);
            cxnDatabaseFunctions.AddCommandParam("pOwner_LocationObjectID" , IfxType.LVarChar , GlobalItems.DestinationConnectionServer.PrimaryLocationObjectId , false , true);
            cxnDatabaseFunctions.AddCommandParam("pDisplayName" , IfxType.VarChar , pDisplayName , false , true);

            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup & GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10 , 5 , 2 , 0 , 0))
            {
                cxnDatabaseFunctions.AddCommandParam("pTenantObjectId" , IfxType.LVarChar , GlobalItems.CurrentTenantObjectId , false , true);
            }

            // On failure the set id is blanked but the method does not return, so the member-map
            // and detail steps below still run.
            fetchResult = cxnDatabaseFunctions.ExecuteProc(out pNewScheduleSetObjectId);
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) adding new schedule set in CreateSelectedSchedule_Unity on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                pNewScheduleSetObjectId = "";
            }

            cxnDatabaseFunctions.StartNewCommand("csp_ScheduleSetMemberMapCreate" , true);
            cxnDatabaseFunctions.AddCommandParam("pScheduleObjectID" , IfxType.LVarChar , newObjectid , false , true);
            cxnDatabaseFunctions.AddCommandParam("pScheduleSetObjectID" , IfxType.LVarChar , pNewScheduleSetObjectId , false , true);
            fetchResult = cxnDatabaseFunctions.ExecuteProc();
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) mapping schedule and schedule set in CreateSelectedSchedule_Unity on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                // Blanking the id makes the caller report creation as failed, even though the
                // schedule and set may already exist on the target.
                pNewScheduleSetObjectId = "";
            }

            // Detail items go onto the newly created schedule and are built from the blobs of the
            // backup row.
            AddScheduleDetailItems_Unity(newObjectid , pMdbScheduleObjectId , pDisplayName);
        }

        /// <summary>
        /// Updates all details for a schedule that exists in target database, and is being restored using a Unity backup
        /// </summary>
        private void UpdateExistingSchedule_Unity(String pVmScheduleSetObjectId , String pMdbScheduleObjectId , String pDisplayName)
        {
            Logger.LogMethodEntry("UpdateExistingSchedule_Unity" , this);

            ConnectionAdoNetDatabaseFunctions cxnDatabaseFunctions = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            // Picks the target set's included member as the schedule to rebuild.
            String queryString = "SELECT ScheduleObjectID FROM vw_ScheduleSetMemberMap WHERE exclude=0 AND ScheduleSetObjectId=?";
            String targetConnectionScheduleObjectid = cxnDatabaseFunctions.GetSingleValueFromQuery(queryString , true , "" , pVmScheduleSetObjectId);
            if (String.IsNullOrEmpty(targetConnectionScheduleObjectid))
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Logger.Log("(error) in UpdateExistingSchedule_Unity on Schedules.cs - could not find scheduleset map to schedule using ScheduleObjectId= " + pVmScheduleSetObjectId , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            //delete all schedule detail entries for the schedule
            queryString = "SELECT ObjectID FROM vw_ScheduleDetail WHERE ScheduleObjectID=?";
            DataTable existingScheduleDetailDataTable;
            // Existing detail items are listed and deleted one by one before the blobs are
            // converted again, so the result reflects only the backup.
            cxnDatabaseFunctions.FillDataTableBlocking(queryString , out existingScheduleDetailDataTable , false , targetConnectionScheduleObjectid);
            Logger.Log("        " + existingScheduleDetailDataTable.Rows.Count.ToString() + " schedule detail entries being removed from existing schedule." , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
            foreach (DataRow dataRow in existingScheduleDetailDataTable.Rows)
            {
                cxnDatabaseFunctions.StartNewCommand("csp_scheduledetaildelete" , true);
                cxnDatabaseFunctions.AddCommandParam("pObjectID" , IfxType.LVarChar , dataRow[0].ToString() , false , true);
                DbFetchResult fetchResult = cxnDatabaseFunctions.ExecuteProc();
                if (!fetchResult.Successful)
                {
                    Logger.Log("(error) deleting VM schedule detail in UpdateExistingSchedule_Unity on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                }
            }

            // The display name is passed on only to build each new detail's subject, "Detail for
            // <name>".
            AddScheduleDetailItems_Unity(targetConnectionScheduleObjectid , pMdbScheduleObjectId , pDisplayName);
        }

        /// <summary>
        /// Converts the backed up Unity schedule bits for each day of the week into schedule detail items on the specified Connection schedule.
        /// </summary>
        private void AddScheduleDetailItems_Unity(String pVmScheduleObjectId , String pMdbScheduleSetObjectId , String pDisplayName)
        {
            Logger.LogMethodEntry("AddScheduleDetailItems_Unity" , this);
            DataTable dataTable;
            // One UnitySchedules row per ObjectID is expected; only Rows[0] is read below.
            DbFetchResult fetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM UnitySchedules WHERE ObjectID=?" , out dataTable , true , pMdbScheduleSetObjectId);
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) fetching schedule details in AddScheduleDetailItems_Unity on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                return;
            }

            // Each entry is both the blob column name and the day name passed as pDays, which
            // AddScheduleDetailItem_Unity turns into the matching pIsActive<Day> flag.
            String[] columnNames = new String[] { "Monday" , "Tuesday" , "Wednesday" , "Thursday" , "Friday" , "Saturday" , "Sunday" };

            Byte[] scheduleByteArray;
            String scheduleBitString = "";

            //for each schedule type column, convert the schedule bytes to a bit string, find start dates and end dates for the "1" bits, create schedule detail entries from them
            foreach (String columnName in columnNames)
            {
                try
                {
                    // If there are no rows, or the column is not a byte array (for example
                    // DBNull), an exception is caught here. The loop then breaks, so every
                    // remaining day is skipped as well.
                    scheduleByteArray = (Byte[])(dataTable.Rows[0][columnName]);
                }
                catch (Exception ex)
                {
                    Logger.Log("(error) converting Unity schedule blob into an array of bytes in AddScheduleDetailItems_Unity on Schedules.cs:" + ex , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
                    break;
                }
                scheduleBitString = "";
                // Each byte becomes 8 characters, most significant bit first, e.g. 15 gives
                // "00001111". The string is the bytes laid end to end, and it must reach at least
                // 96 characters (12 bytes) for the slot loop below.
                foreach (Byte oneByte in scheduleByteArray)
                {
                    String oneByteToString = Convert.ToString(oneByte , 2).PadLeft(8 , '0');
                    scheduleBitString += oneByteToString;
                }

                // Defaults for each day. An end time set here is never sent, because the
                // end-of-day case passes NULL instead.
                DateTime isActiveEndTime = DateTime.Parse("11:59pm");
                DateTime isActiveStartTime = DateTime.Parse("12:00am");
                Boolean isActive = false;

                // Bit index i stands for the 15-minute slot starting at (i-1)*15 minutes, so
                // indices 1 to 95 cover 00:00 through 23:30 and bit 0 is never read. For example,
                // bits 33 through 68 set and bit 69 clear give a start of 32*15=480 (8:00am) and
                // an end of 68*15=1020 (5:00pm).
                for (Int32 scheduleIndex = 1; scheduleIndex < 96; scheduleIndex++)
                {
                    if (scheduleBitString.Substring(scheduleIndex , 1) == "1")
                    {
                        //active
                        if (!isActive)
                        {
                            isActive = true;
                            // A run starts at the first 1 after a 0, or at the first 1 of the day.
                            isActiveStartTime = DateTime.Parse("12:00am").AddMinutes((scheduleIndex - 1) * 15);
                        }
                    }
                    else
                    {
                        //not active, but was active in the last interval
                        if (isActive)
                        {
                            isActive = false;
                            // The first 0 after a run closes it. Each run becomes its own detail
                            // item, so a day with a morning run and an afternoon run produces two
                            // items.
                            isActiveEndTime = DateTime.Parse("12:00am").AddMinutes((scheduleIndex - 1) * 15);
                            AddScheduleDetailItem_Unity(pVmScheduleObjectId , columnName , isActiveStartTime , isActiveEndTime , false , "Detail for " + pDisplayName);
                        }
                    }
                }
                //schedule is still active at the end of the day
                if (isActive)
                {
                    // A run still open at slot 95 becomes an item with no end time, active until
                    // the end of the day.
                    AddScheduleDetailItem_Unity(pVmScheduleObjectId , columnName , isActiveStartTime , isActiveEndTime , true , "Detail for " + pDisplayName);
                }
            }
        }

        /// <summary>
        /// Stored procedure caller for CUPs and CUCMs
        /// </summary>
        private void AddScheduleDetailItem_Unity(String pVmScheduleObjectId , String pDays , DateTime pStartTime , DateTime pEndTime , Boolean pTillEndOfDay , String pSubject)
        {
            Logger.LogMethodEntry("AddScheduleDetailItem_Unity" , this);
            ConnectionAdoNetDatabaseFunctions cxnDatabaseFunctions = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            // Converts to minutes after midnight; the date part is dropped. For example, 5:00pm
            // gives 17*60+0=1020, and midnight gives 0.
            Int64 scheduleEndTime = (pEndTime.Hour * 60) + pEndTime.Minute;
            Int64 scheduleStartTime = (pStartTime.Hour * 60) + pStartTime.Minute;

            cxnDatabaseFunctions.StartNewCommand("csp_ScheduleDetailCreate" , true);
            cxnDatabaseFunctions.AddCommandParam("pScheduleObjectID" , IfxType.LVarChar , pVmScheduleObjectId , false , true);
            cxnDatabaseFunctions.AddCommandParam("pSubject" , IfxType.NVarChar , pSubject , false , true);
            // The start time is passed as a number, while the end time below is passed as a
            // string.
            cxnDatabaseFunctions.AddCommandParam("pStartTime" , IfxType.Integer , scheduleStartTime , false);

            if (pTillEndOfDay)
            {
                // An end-of-day item sends the literal string "NULL" as its end time instead of a
                // minute count.
                cxnDatabaseFunctions.AddCommandParam("pEndTime" , IfxType.Integer , "NULL" , false , true);
            }
            else
            {
                cxnDatabaseFunctions.AddCommandParam("pEndTime" , IfxType.Integer , scheduleEndTime.ToString() , false , true);
            }

            String[] columnNames = new String[] { "Monday" , "Tuesday" , "Wednesday" , "Thursday" , "Friday" , "Saturday" , "Sunday" };

            foreach (String columnName in columnNames)
            {

                // A day flag is added only when its name appears in pDays; days that do not appear
                // are left out of the call. An empty pDays, as used for the placeholder detail,
                // adds none, so the item is active on no day.
                if (pDays.Contains(columnName))
                {
                    cxnDatabaseFunctions.AddCommandParam("pIsActive" + columnName , IfxType.SmallInt , true);
                }
            }
            String scratchString;
            // The new detail id is not used, and a failure is logged without stopping the caller's
            // loop.
            DbFetchResult fetchResult = cxnDatabaseFunctions.ExecuteProc(out scratchString);
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) executing stored proc in AddScheduleDetailItem_Unity on Schedules.cs:" + fetchResult.ToString() , displayToUser : true , writeToFile : true , testMsg : false , blankLineBefore : false , blankLineAfter : false , useConsoleColor : false);
            }
        }

        #endregion //CUP

        #region Utility Functions

        /// <summary>
        /// Determines if a schedule detail item with the specified subject already exists for the specified Connection schedule.
        /// </summary>
        private Boolean ScheduleDetailSubjectExistsInConnection(String pCxnScheduleObjectId , String pSubject)
        {
            // An empty subject never counts as a duplicate, so backup items with blank subjects
            // are always inserted.
            if (String.IsNullOrEmpty(pSubject))
            {
                return false;
            }
            // Compares subjects case-insensitively by lowering both sides, within the single
            // target schedule only.
            Int32 results = (Int32)GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetCount("SELECT COUNT(*) FROM vw_ScheduleDetail WHERE ScheduleObjectID=? AND fn_tolower(subject)=?" , pCxnScheduleObjectId , pSubject.ToLower());
            return results > 0;
        }

        #endregion //Utility Functions
    }

    #endregion
}
