using System.Linq;
using System;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Calranex.Utility;
using IBM.Data.Informix;
using DbFetchResult = Calranex.Unity.Connection.DbFetchResult;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
  public partial class Users : IDisposable
  {
    /// <summary>
    /// Pointer back to Cobras main form that is called whenever an object status event 
    /// happens as a simple estimated progress indicator.
    /// </summary>
    public static Action<string, int, int> ObjectStatusUpdate;
    /// <summary>
    /// Used for retrieving messages for Users when making the users.
    /// </summary>
    private readonly RecordedStreams _recordedStreams;
    /// <summary>
    /// Used for retrieving CallHandler Menu information when making the users.
    /// </summary>
    private readonly CallHandlers _callHandlers;

    /// <summary>
    /// Used for injecting messages into user mailboxes when making the users.
    /// </summary>
    private readonly VoiceMessages _voiceMessages;
    private readonly String _defaultPartition;
    private readonly bool _onlyRestoreMessagesForExistingUsers;

    /// <summary>
    /// You need to provide a copy of the RecordedStreamsDatabaseFunctions instance
    /// so the Users class can write data to the new Connection directory structure.
    /// </summary>
    /// <param name="pObjectStatusUpdate">Pointer back to Cobras main form that is called whenever an object status event happens as a simple estimated progress indicator</param>
    /// <param name="pRecordedStreams">Provides lookup into our converted directory structure for wav files needed during importation of call handler menus and voice mail content</param>
    /// <param name="pVoiceMessages">Used for restoring messages into a users mailbox</param>
    public Users(Action<String, int, int> pObjectStatusUpdate, RecordedStreams pRecordedStreams, VoiceMessages pVoiceMessages, CallHandlers pCallHandlers, bool pOnlyRestoreMessagesForExistingUsers)
    {
      // A null recorded-streams instance is rejected. A null VoiceMessages is allowed, and in that
      // case the mailbox queueing is skipped.
      if (pRecordedStreams == null)
      {
        throw (new ArgumentException("Null RecordedStreamsTarget instance passed to Users constructor"));
      }

      // The default partition is fetched from the selected template only when call handlers are
      // provided. If the template yields no partition, construction fails.
      if (pCallHandlers != null)
      {
        _defaultPartition = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(
          "SELECT PartitionObjectID FROM vw_subscriberTemplate WHERE ObjectId=?", false, "", FormChooseTemplates.Default.GetSubscriberTemplateObjectId);
        if (string.IsNullOrEmpty(_defaultPartition))
        {
          throw (new Exception("Failed to fetch default user partition off template in Users constructor"));
        }
      }

      // ObjectStatusUpdate is static, so constructing another Users instance replaces the callback
      // for every instance.
      ObjectStatusUpdate = pObjectStatusUpdate;
      _recordedStreams = pRecordedStreams;
      _callHandlers = pCallHandlers;
      _onlyRestoreMessagesForExistingUsers = pOnlyRestoreMessagesForExistingUsers;
      _voiceMessages = pVoiceMessages;
    }

    /// <summary>
    /// Standard IDisposable implementation
    /// </summary>
    public void Dispose()
    { }

    /// <summary>
    /// First pass will create new short form user records for every selected user.  A short form record short form contains
    /// only the most essential information needed to properly create a user.  We're avoiding creating users in full form
    /// as the filling of the distribution lists might fail if the referenced distribution lists not created yet.
    /// 
    /// In this routine we store the newly created primary user key to the source MDB for use in the second pass in which we going to
    /// import all the other detailed information into the users, and for the calling party class to properly wire up new user
    /// call handler redirects and after alternate contact rules are created.
    /// </summary>
    public void FirstPassSubscriberCreation()
    {
      Logger.LogMethodEntry("FirstPassSubscriberCreation", this);
      Logger.Log("**** First Pass Creation of Subscribers ****", true);
      DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.Subscriber;

      DataTable lTableToRecreate;
      // Only selected rows whose NewObjectID is still empty are picked up. Rows mapped in an
      // earlier run are therefore skipped, which lets a rerun resume without creating the same
      // user twice.
      DbFetchResult lSqlResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, NewObjectID, CallHandlerObjectID, DisplayName, Alias, IsTemplate FROM Subscribers WHERE Selected=TRUE AND LEN(NewObjectID)=0", out lTableToRecreate, false);
      if (!lSqlResult.Successful)
      {
        Logger.Log("(error) fetching subscribers from backup in FirstPassSubscriberCreation on Users.cs:" + lSqlResult, true, true, false, false, true);
        Logger.Log("Fatal error, exiting restore.", true);
        // Failing to read the backup sets the global cancel flag, and that flag also stops the
        // later restore passes.
        GlobalItems.UserCancelationRequested = true;
        return;
      }
      if (lTableToRecreate.Rows.Count == 0)
      {
        Logger.Log("    No subscribers selected for restore", true);
        return;
      }

      int lRecordsToRecreate = lTableToRecreate.Rows.Count;
      int lCurrentCount = 0;
      foreach (DataRow lDataRow in lTableToRecreate.Rows)
      {
        lCurrentCount++;
        DirectoryBackupDatabaseFunctions.CurrentObjectId = lDataRow["ObjectId"].ToString();
        DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";
        string vDisplayName = lDataRow["DisplayName"].ToString();
        if (ObjectStatusUpdate != null)
        {
          ObjectStatusUpdate(vDisplayName, lCurrentCount, lRecordsToRecreate);
        }

        String lCreatedNewObjectId, lPrimaryCallHandlerNewObjectId;
        // When creation fails, the out parameters stay as empty strings. Nothing is mapped, so
        // that row stays eligible for a later first pass.
        CreateNewSubscriber(lDataRow["ObjectId"].ToString(), vDisplayName, lDataRow["IsTemplate"].ToString().ToBool(),
          out lCreatedNewObjectId, out lPrimaryCallHandlerNewObjectId);
        if (String.IsNullOrEmpty(lCreatedNewObjectId))
        {
          Logger.Log("(error) subscriber creation failed.", true);
        }
        else
        {
          // The subscriber and its primary call handler mapping are both written to the backup
          // database. The second pass and the call handler restore look up new ids from that
          // database.
          UpdateMappedObjectIdForSubscriber(lDataRow["ObjectId"].ToString(), lCreatedNewObjectId,
            lPrimaryCallHandlerNewObjectId);
          CallHandlers.UpdateMappedObjectIdForCallHandler(lDataRow["CallHandlerObjectId"].ToString(),
            lPrimaryCallHandlerNewObjectId);
          Logger.Log(
            string.Format("    New subscriber objectid={0}, primary call handler objectid={1}", lCreatedNewObjectId,
              lPrimaryCallHandlerNewObjectId),
            true, false);
          // The same routine also runs in the second pass, through UpdateSingleSubscriber.
          if (FormCorporateEmailChoice.Default.IncludeCorporateEmailAddress)
          {
            RestoreUsersCorporateEmailAddress(lDataRow["ObjectId"].ToString(), lCreatedNewObjectId,
              lDataRow["Alias"].ToString());
          }
        }
        // Cancellation is checked only after each row has finished, so a user creation that is
        // under way is always completed.
        if (GlobalItems.UserCancelationRequested) return;
      }
    }

    /// <summary>
    /// Only in version 6, we introduced the concept of an admin that is just a user not tied to a mailbox.  We
    /// are going to also represent this special place of users in our backup but you'll only go through the
    /// whole process with version 7 or higher.  This is pretty much equivalent to the first pass subscriber creation
    /// function
    /// </summary>
    public void FirstPassUserWithoutMailboxCreation()
    {
      Logger.LogMethodEntry("FirstPassUserWithoutMailboxCreation", this);
      Logger.Log("**** First Pass Creation of Users without Mailboxes ****", true);
      // Backups older than database rev 47 are skipped before CUC_AdminUsers is queried.
      if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev < 47)
      {
        Logger.Log("    Backup is using a MDB file definition piror to 47 - no users without mailboxes to restore", true, false);
        return;
      }

      // The version test is applied on top of the rev check, and both must pass.
      if (!DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 1, 0, 0, true))
      {
        Logger.Log("    Version of backup is not at least 7.0(1) of Connection - no role details to be restored.", true, false);
        return;
      }

      DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.User;

      DataTable lTableToRecreate;
      DbFetchResult lSqlResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, NewObjectID, DisplayName, Alias FROM CUC_AdminUsers WHERE Selected=TRUE AND LEN(NewObjectID)=0", out lTableToRecreate, false);
      if (!lSqlResult.Successful)
      {
        Logger.Log("(error) fetching users from backup in FirstPassUserWithoutMailboxCreation on Users.cs:" + lSqlResult, true, true, false, false, true);
        Logger.Log("Fatal error, exiting restore.", true);
        GlobalItems.UserCancelationRequested = true;
        return;
      }
      if (lTableToRecreate.Rows.Count == 0)
      {
        Logger.Log("    No users selected for restore", true);
        return;
      }

      int lRecordsToRecreate = lTableToRecreate.Rows.Count;
      int lCurrentCount = 0;
      foreach (DataRow lDataRow in lTableToRecreate.Rows)
      {
        lCurrentCount++;
        DirectoryBackupDatabaseFunctions.CurrentObjectId = lDataRow["ObjectId"].ToString();
        DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";
        string vDisplayName = lDataRow["DisplayName"].ToString();
        if (ObjectStatusUpdate != null)
        {
          ObjectStatusUpdate(vDisplayName, lCurrentCount, lRecordsToRecreate);
        }
        String lCreatedNewObjectId;
        CreateNewUserWithoutMailbox(lDataRow["ObjectId"].ToString(), vDisplayName, out lCreatedNewObjectId);
        if (String.IsNullOrEmpty(lCreatedNewObjectId))
        {
          Logger.Log("(error) user creation failed.", true);
        }
        else
        {
          UpdateMappedObjectIdForUserWithoutMailbox(lDataRow["ObjectId"].ToString(), lCreatedNewObjectId);
          Logger.Log("    New user objectid=" + lCreatedNewObjectId, true, false);
        }
        if (GlobalItems.UserCancelationRequested) return;
      }
    }

    /// <summary>
    /// Second pass will update the records created in the first pass with all the bells and whistles that
    /// we glossed over in the first pass.  As a prerequisite to this functions usefulness, you must have
    /// already invoked the FirstPassSubscriberCreation and set the Subscribers()->NewObjectId routine
    /// that maps the old ObjectId to the new for each subscriber.
    /// </summary>
    public void SecondPassSubscriberModification()
    {
      Logger.LogMethodEntry("SecondPassSubscriberModification", this);
      Logger.Log("**** Second Pass Updates of Subscribers ****", true);
      DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.Subscriber;
      DataTable lTableToRecreate;
      // The length test selects only subscribers that the first pass mapped to a new object id.
      // Rows whose creation failed keep an empty NewObjectID and are skipped here.
      DbFetchResult lSqlResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT Alias, ObjectID, NewObjectID, DisplayName, DTMFAccessID, New, IsTemplate FROM Subscribers WHERE Selected=TRUE AND LEN(NewObjectID)>10", out lTableToRecreate, false);
      if (!lSqlResult.Successful)
      {
        Logger.Log("(error) fetching subscribers to restroe in SecondPassSubscriberModification on Users.cs:" + lSqlResult, true, true, false, false, false, false);
        return;
      }

      int lCurrentCount = 0, lTotalRecordCount = lTableToRecreate.Rows.Count;
      foreach (DataRow lDataRow in lTableToRecreate.Rows)
      {
        lCurrentCount++;
        DirectoryBackupDatabaseFunctions.CurrentObjectId = lDataRow["ObjectId"].ToString();
        DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";

        String vAlias = lDataRow["Alias"].ToString();
        String vDtmfAccessId = lDataRow["DTMFAccessId"].ToString();
        String vDisplayName = lDataRow["DisplayName"].ToString();
        String vMdbObjectId = lDataRow["ObjectId"].ToString();
        String vCxnObjectId = lDataRow["NewObjectId"].ToString();
        bool vIsTemplate = lDataRow["IsTemplate"].ToString().ToBool();
        if (ObjectStatusUpdate != null)
        {
          ObjectStatusUpdate(vDisplayName, lCurrentCount, lTotalRecordCount);
        }
        if (vIsTemplate)
        {
          Logger.Log(string.Format("    *** Updating subscriber template alias=[{0}], DisplayName=[{1}] ***", vAlias, vDisplayName), true);
          UpdateSingleSubscriber(vMdbObjectId, vCxnObjectId, vAlias, vDtmfAccessId, true);
        }
        else
        {
          Logger.Log(string.Format("    *** Updating subscriber alias=[{0}], DisplayName=[{1}], Extension=[{2}] ***", vAlias, vDisplayName, vDtmfAccessId), true);
          //adding to mailbox migration processing queue by default now
          if (_voiceMessages != null)
          {
            // Non-template subscribers are queued for mailbox processing before the existing-user
            // check below. This means a subscriber that is skipped for updates still has its
            // messages restored.
            if (_voiceMessages.AddUserToMailboxProcessingQueue(vMdbObjectId, vCxnObjectId, vAlias))
            {
              Logger.Log("        User subscriber to mailbox processing queue", true, false);
            }
            else
            {
              Logger.Log("        Failed to subscriber user to mailbox processing queue.", true);
            }
          }
          // When the option is on, subscribers not marked New only get their messages restored.
          // Their settings on the server are left unchanged.
          if (_onlyRestoreMessagesForExistingUsers && !lDataRow["New"].ToString().ToBool())
          {
            Logger.Log("        Skipping pre existing subscriber updates - only messages being restored for this subscriber", true);
            continue;
          }
          
          UpdateSingleSubscriber(vMdbObjectId, vCxnObjectId, vAlias, vDtmfAccessId, false);
          // Unlike the user-without-mailbox loop, this loop skips the cancellation check for
          // templates and for skipped existing users.
          if (GlobalItems.UserCancelationRequested) return;
        }
      }
      Logger.LogMethodExit("SecondPassSubscriberModification", this);
    }

    /// <summary>
    /// Second pass will update the records created in the first pass with all the bells and whistles that
    /// we glossed over in the first pass for users that dont have mailboxes.  We keep this as a separate
    /// function so we dont have to check for to see if a mailbox exists for every user we check all the ftp
    /// configurations for when making backups.
    /// </summary>
    public void SecondPassUserWithoutMailboxModification()
    {
      Logger.LogMethodEntry("SecondPassUserWithoutMailboxModification", this);
      Logger.Log("**** Second Pass Updates of Users witout Mailboxes ****", true);
      DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.User;

      DataTable lTableToRecreate;
      DbFetchResult lSqlResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT Alias, ObjectID, NewObjectID, DisplayName, New FROM CUC_AdminUsers WHERE Selected=TRUE AND LEN(NewObjectID)>10", out lTableToRecreate, false);
      if (!lSqlResult.Successful)
      {
        Logger.Log("(error) fetching users to restore in SecondPassUserWithoutMailboxModification on Users.cs:" + lSqlResult, true, true, false, false, false, false);
        return;
      }

      int lCurrentCount = 0, lTotalRecordCount = lTableToRecreate.Rows.Count;
      foreach (DataRow lDataRow in lTableToRecreate.Rows)
      {
        lCurrentCount++;
        DirectoryBackupDatabaseFunctions.CurrentObjectId = lDataRow["ObjectId"].ToString();
        DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";

        String vAlias = lDataRow["Alias"].ToString();
        String vDisplayName = lDataRow["DisplayName"].ToString();
        String vMdbObjectId = lDataRow["ObjectId"].ToString();
        String vCxnObjectId = lDataRow["NewObjectId"].ToString();
        // Progress is reported before each update, using the position among the rows fetched.
        if (ObjectStatusUpdate != null) ObjectStatusUpdate(vDisplayName, lCurrentCount, lTotalRecordCount);
        Logger.Log(string.Format("    *** Updating user alias=[{0}], DisplayName=[{1}] ***", vAlias, vDisplayName), true);
        UpdateSingleUserWithoutMailbox(vMdbObjectId, vCxnObjectId, vAlias);
        if (GlobalItems.UserCancelationRequested) return;
      }
      Logger.LogMethodExit("SecondPassSubscriberModification", this);
    }
    /// <summary>
    /// Sends data from the target SQL to the destination Sql to fully fill out a mapping defined by
    /// pMdbObjectId and pCxnObjectId.  All the parameters set in this routine have to do with what you
    /// would normally see in the subscriber->edit screens from SA.
    /// </summary>
    /// <param name="pMdbObjectId">the mappingID taken from our backup database.</param>
    /// <param name="pCxnObjectId">the mapped objectid from the restore to calranex connections files</param>
    public void UpdateSingleUserWithoutMailbox(String pMdbObjectId, String pCxnObjectId, String pAlias)
    {
      // The top-level record is set first, then credentials, then roles. Roles are restored with
      // the flag that marks a user without a mailbox.
      UpdateUserWithoutMailboxTopLevel(pMdbObjectId, pCxnObjectId, pAlias);
      UpdateUserWithoutMailboxCredentials(pMdbObjectId, pCxnObjectId);
      RestoreUserRoles(pMdbObjectId, pCxnObjectId, pAlias, true);
    }

    /// <summary>
    /// Sends data from the target SQL to the destination Sql to fully fill out a mapping defined by
    /// pMdbObjectId and pCxnObjectId.  All the parameters set in this routine have to do with what you
    /// would normally see in the subscriber->edit screens from SA.
    /// </summary>
    /// <param name="pMdbObjectId">the mappingID taken from our backup database.</param>
    /// <param name="pCxnObjectId">the mapped objectid from the restore to calranex connections files</param>
    public void UpdateSingleSubscriber(String pMdbObjectId, String pCxnObjectId, String pAlias, String pExtension, bool pIsTemplate)
    {
      // The top-level record and the credentials are restored before the dependent items.
      // Templates stop after message handlers, because private lists, proxy addresses, MWIs,
      // alternate extensions, MRU and roles apply only to real users.
      UpdateSubscriberTopLevel(pMdbObjectId, pCxnObjectId, pAlias, pIsTemplate);
      RestoreUsersCorporateEmailAddress(pMdbObjectId, pCxnObjectId, pAlias);
      UpdateSubscriberCredentials(pMdbObjectId, pCxnObjectId);
      RestoreUsersPrimaryHandler(pMdbObjectId, pCxnObjectId, pAlias, pExtension, pIsTemplate);
      RestoreUsersNotificationDevices(pMdbObjectId, pCxnObjectId, pAlias);
      RestoreUsersMessageHandlers(pMdbObjectId, pCxnObjectId);
      Console.WriteLine(pAlias);
      if (pIsTemplate) return;
      RestoreUsersPrivateLists(pMdbObjectId, pCxnObjectId, pAlias);
      RestoreUsersProxyAddresses(pMdbObjectId, pCxnObjectId, pAlias);
      RestoreUsersMwis(pMdbObjectId, pCxnObjectId, pExtension);
      RestoreUsersAlternateExtensions(pMdbObjectId, pCxnObjectId, pAlias);
      RestoreUsersMru(pMdbObjectId, pCxnObjectId);
      RestoreUserRoles(pMdbObjectId, pCxnObjectId, pAlias, false);
    }

    /// <summary>
    /// Given an objectId (form the source data base) we create the user in CXN and return the new objectid
    /// </summary>
    public static void CreateNewSubscriber(String pMdbObjectId, String pDisplayName, bool pIsTemplate, out String pNewObjectId, out String pNewPrimaryCallHandlerObjectId, String pReplacementUserObjectId="")
    {
      //initialize function out parameters
      pNewObjectId = "";
      pNewPrimaryCallHandlerObjectId = "";
      Logger.LogMethodEntry("CreateNewSubscriber", "Users.cs");

      //vars
      String lReferencedObjectId;
      ConnectionAdoNetDatabaseFunctions lCxn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

      //go fetch the record back
      DataTable lRecord;
      String lSql = "SELECT * FROM Subscribers WHERE ObjectID=?";
      DbFetchResult lDbFetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(lSql, out lRecord, true, pMdbObjectId);
      // Exactly one backup row must match. With zero or duplicate rows nothing is created, and the
      // out ids stay empty.
      if ((!lDbFetchResult.Successful) || (lRecord.Rows.Count != 1))
      {
        Logger.Log("(error) finding user in CreateNewSubscriber on Users.cs:" + lDbFetchResult, true, true, false, false, false, false);
        return;
      }
      DataRow drSubscriber = lRecord.Rows[0];

      //initialize our sql parameters
      if (pIsTemplate)
      {
        Logger.Log("    Creating user template with alias=" + drSubscriber["Alias"], true, true, false, false, false, false);
        // Templates are created through a separate procedure that takes no extension or name, and
        // restriction table checks are bypassed only for real users.
        lCxn.StartNewCommand("csp_subscribertemplatecreate", true);
      }
      else
      {
        Logger.Log("    Creating user with alias=" + drSubscriber["Alias"], true, true, false, false, false, false);
        lCxn.StartNewCommand("csp_subscribercreate", true);
        lCxn.AddCommandParam("pDTMFAccessID", IfxType.VarChar, drSubscriber["DTMFAccessID"].ToString());
        lCxn.AddCommandParam("pFirstName", IfxType.VarChar, drSubscriber["FirstName"].ToString());
        lCxn.AddCommandParam("pLastName", IfxType.VarChar, drSubscriber["LastName"].ToString());
        // This flag is sent only on the non-template path.
        lCxn.AddCommandParam("pNoRestrictionTableCheck", IfxType.SmallInt, 1);
      }
      lCxn.AddCommandParam("pAlias", IfxType.VarChar, drSubscriber["Alias"].ToString());
      lCxn.AddCommandParam("pDisplayName", IfxType.VarChar, pDisplayName);
      // A fax server reference is optional. An unmapped one only produces a warning, and the user
      // is still created without it.
      if (!String.IsNullOrEmpty(drSubscriber["FaxServerObjectId"].ToString()))
      {
        if (DirectoryBackupDatabaseFunctions.GetNewObjectId(drSubscriber["FaxServerObjectId"].ToString(), UnityObjectType.FaxServer, out lReferencedObjectId))
          lCxn.AddCommandParam("pFaxServerObjectID", IfxType.Char, lReferencedObjectId);
        else Logger.Log("(warning) referenced fax server for user not found in the new user mapping routine.", true, true, false, false, false, false, false);
      }
      bool lSkipMailstoreMapping = false;
      if (FormUserOverrides.Default.IgnoreMailstoreMap.HasValue)
      {
        if (FormUserOverrides.Default.IgnoreMailstoreMap.Value)
        {
          Logger.Log("    skipping mailstore mapping for user per override request", true, true, false, false, false, false, false);
          lSkipMailstoreMapping = true;
        }
      }
      // The mailstore is mapped only for backups of version 7.0 or later. An override can skip the
      // mapping completely.
      if (!lSkipMailstoreMapping && DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0, true))
      {
        if (DirectoryBackupDatabaseFunctions.GetNewObjectId(drSubscriber["MailstoreObjectId"].ToString(), UnityObjectType.Mailstore, out lReferencedObjectId))
          lCxn.AddCommandParam("pMailboxStoreObjectID", IfxType.Char, lReferencedObjectId);
        else Logger.Log("(error) referenced message server for user not found in the new user mapping routine.", true, true, false, false, false, false, false);
      }
      lCxn.AddCommandParam("pLocationObjectID", IfxType.Char, lCxn.PrimaryLocationObjectId);
      lCxn.AddCommandParam("pTemplateObjectID", IfxType.Char, FormChooseTemplates.Default.GetSubscriberTemplateObjectId);
      // A partition already chosen for the user in the backup database takes precedence. Otherwise
      // the old partition is mapped to its new id, and if that fails no partition parameter is
      // sent.
      if (String.IsNullOrEmpty(drSubscriber["NewPartitionObjectId"].ToString()))
      {
        if (DirectoryBackupDatabaseFunctions.GetNewObjectId(drSubscriber["PartitionObjectId"].ToString(), UnityObjectType.Partition, out lReferencedObjectId))
          lCxn.AddCommandParam("pPartitionObjectID", IfxType.Char, lReferencedObjectId);
        else
        {
          if (Debugger.IsAttached) Debugger.Break();
          Logger.Log("(error) referenced partition for user not found in the new user mapping routine - using the default partition", true, true, false, false, false, false, false);
        }
      }
      else lCxn.AddCommandParam("pPartitionObjectID", IfxType.Char, drSubscriber["NewPartitionObjectId"].ToString());
      if (DirectoryBackupDatabaseFunctions.GetNewObjectId(drSubscriber["COSObjectId"].ToString(), UnityObjectType.Cos, out lReferencedObjectId))
        lCxn.AddCommandParam("pCOSObjectID", IfxType.Char, lReferencedObjectId);
      else Logger.Log("(error) referenced COS object for user not found in the new user mapping routine.", true, true, false, false, false, false, false);
      // A replacement user id is passed only for non-template users.
      if ((!String.IsNullOrEmpty(pReplacementUserObjectId)) & (!pIsTemplate)) lCxn.AddCommandParam("pReplacesGlobalUserObjectID", IfxType.Char, pReplacementUserObjectId);

      // Tenant context is added only for tenant restore modes on Connection 10.5(2) or later.
      if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
        GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) &
        GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0))
      {
        lCxn.AddCommandParam("pTenantObjectId", IfxType.Char, GlobalItems.CurrentTenantObjectId);
      }

      // The new object id comes back through the pObjectId output parameter. If the call fails,
      // the method returns before the SMTP check and the call handler lookup, and the primary call
      // handler id stays empty.
      lDbFetchResult = lCxn.ExecuteProc(out pNewObjectId, "pObjectId", false);
      if (!lDbFetchResult.Successful)
      {
        Logger.Log("(error) creating user in CreateNewSubscriber on Users.cs:" + lDbFetchResult, true, true, false, false, false, false, false);      
        return; //stop running
      }

      //make sure we have the proper SMTPAddress timestamp SMTP based objects.
      CheckForCorrectSmtpAddress(pNewObjectId, drSubscriber["Alias"].ToString());

      //configuration of external services makes use of the new format
      RestoreUserExternalServiceReferences(pMdbObjectId, pNewObjectId);

      //saving the pPrimaryCallHandlerObjectID parameter to the CSP_SubscriberCreate appears not to work (always null back),
      //so fetch the primary call handler from the view instead
      lSql = "SELECT CallHandlerObjectId FROM vw_Subscriber WHERE ObjectId=?";
      // An empty string is returned if the view row is not found.
      pNewPrimaryCallHandlerObjectId = lCxn.GetSingleValueFromQuery(lSql, true, "", pNewObjectId);
    }

    /// <summary>
    /// For some reason the replication code is setting the smtpaddress field in SQL without a timestamp for free SMTP users.
    /// So the email still works (wont be sent upon MWI activation), however DRS in MRs will barf on Config and cause all replication
    /// to be in error.  This routine double checks the smtpaddress against the alias and attempts to modify the smtpaddress to match
    /// the new user alias 
    /// </summary>
    static void CheckForCorrectSmtpAddress(String pNewObjectId, String pAlias)
    {
      Logger.Log("Checking smtp address for auto generation", true);
      // This fixed half-second pause runs before the alias and SMTP lookups on every account
      // created. Over 1,000 users it adds about 500 seconds to the restore.
      Thread.Sleep(500); //sql server seems kinda slow to get with the program here sometimes
      ConnectionAdoNetDatabaseFunctions lCxn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

      //first ensure the alias is created in tbl_alias and it is primary..
      int liCount = lCxn.GetCount("select count(*) from tbl_alias where alias=? and isprimary=1 and isaddressable=1", pAlias);
      if (liCount > 1) Logger.Log("(warning) more than one alias entry found in tbl_alias for newly created user with alias=" + pAlias, true, true, false, false, false, false, false);
      else if (liCount == 0) Logger.Log("(error) no primary alias entry found for newly created user with alias=" + pAlias, true, true, false, false, false, false, false);
      // If this lookup returns nothing the method stops, so the SMTP address is left as the server
      // generated it.
      string lAliasObjectId = lCxn.GetSingleValueFromQuery("select objectid from vw_alias where alias=? and isprimary=1 and isaddressable=1", true, "", pAlias);
      if (String.IsNullOrEmpty(lAliasObjectId))
      {
        Logger.Log("(error) no primary alias entry found for newly created user with alias=" + pAlias, true, true, false, false, false, false, false);
        return;
      }

      //now check the alias against the smtpaddress
      string lSmtpAddress = lCxn.GetSingleValueFromQuery("select smtpaddress from vw_subscriber where objectid=?", true, "", pNewObjectId);
      if (String.IsNullOrEmpty(lSmtpAddress))
      {
        Logger.Log("(error) no smtpaddress entry found for newly created user with objectid=" + pNewObjectId, true, true, false, false, false, false, false);
        return;
      }
      var lDomainName = lSmtpAddress.Substring(lSmtpAddress.IndexOf('@') + 1);
      // The prefix stops one character short of the '@', so a 36-character GUID prefix comes out
      // as 35 characters. That is why the length test below compares against 35 rather than 36. An
      // address whose '@' is at index 0 makes the length -1, and Substring then throws.
      var lCurrentEmailPrefix = lSmtpAddress.Substring(0, lSmtpAddress.IndexOf('@') - 1);
      if (String.IsNullOrEmpty(lDomainName)) Logger.Log("(error) no domain name pulled from smtp address=" + lSmtpAddress, true, true, false, false, false, false, false);
      else if (String.IsNullOrEmpty(lCurrentEmailPrefix))
        Logger.Log("(error) no email address pulled from current smtp address=" + lSmtpAddress, true, true, false, false, false, false, false);
      else if ((lCurrentEmailPrefix.Count() != 35) || ( lCurrentEmailPrefix.Count(f=>f=='-')!=4))
        Logger.Log("Current email address is not a GUID:" + lCurrentEmailPrefix, true, true, false, false, false, false, false);
      else
      {
        //modify the SMTP address to fix it.
        lCxn.StartNewCommand("csp_aliasmodify", true);
        lCxn.AddCommandParam("pAlias", IfxType.VarChar, pAlias);
        lCxn.AddCommandParam("pIsAddressable", IfxType.SmallInt, 1);
        lCxn.AddCommandParam("pIsPrimary", IfxType.SmallInt, 1);
        // The mail name is lowercased to match the local part of the rebuilt SMTP address below.
        lCxn.AddCommandParam("pMailName", IfxType.VarChar, pAlias.ToLower());
        lCxn.AddCommandParam("pObjectId", IfxType.Char, lAliasObjectId);
        lCxn.AddCommandParam("pSmtpAddress", IfxType.LVarChar, pAlias.ToLower() + "@" + lDomainName.ToLower());
        var lSqlResult = lCxn.ExecuteProc();
        if (!lSqlResult.Successful) Logger.Log("(error) updating SMTP address in CheckForCorrectSmtpAddress+" + lSqlResult.ErrorDetails, true, true, false, false, false, false, false);
        else Logger.Log("    SMTP address for newly created user updated to:" + pAlias + "@" + lDomainName, true, true, false, false, false, false, false);
      }
    }

    /// <summary>
    /// Given an objectId (form the source data base) we create the user without the mailbox in this CXN instance and return the new
    /// object id in the pNewObjectId as an out parameter.
    /// </summary>
    public static void CreateNewUserWithoutMailbox(String pMdbObjectId, String pDisplayName, out String pNewObjectId)
    {
      //initialize function out parameters
      pNewObjectId = "";
      Logger.LogMethodEntry("CreateNewUserWithoutMailbox", "Users.cs");

      //vars
      ConnectionAdoNetDatabaseFunctions lCxn = GlobalItems.DestinationConnectionServer.DatabaseFunctions;

      //go fetch the record back
      DataTable lRecord;
      DbFetchResult lDbFetchResult = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM CUC_AdminUsers WHERE ObjectID=?", out lRecord, true, pMdbObjectId);
      // A missing or duplicated backup row means no user is created, and the out id stays empty.
      if ((!lDbFetchResult.Successful) || (lRecord.Rows.Count != 1))
      {
        Logger.Log("(error) finding user in CreateNewUserWithoutMailbox on Users.cs:" + lDbFetchResult, true, true, false, false, false, false, false);
        return;
      }
      //grab the alias of the first admin template
      var lTemplateAlias = lCxn.GetSingleValueFromQuery("SELECT FIRST 1 Alias FROM vw_usertemplate WHERE COSObjectId IS NULL", true, "administratortemplate");
      DataRow drSubscriber = lRecord.Rows[0];

      //initialize our sql parameters
      Logger.Log("    Creating user with alias=" + drSubscriber["Alias"], true, true, false, false, false, false, false);
      lCxn.StartNewCommand("csp_usercreate", true);
      lCxn.AddCommandParam("pFirstName", IfxType.VarChar, drSubscriber["FirstName"].ToString());
      lCxn.AddCommandParam("pLastName", IfxType.VarChar, drSubscriber["LastName"].ToString());      
      lCxn.AddCommandParam("pAlias", IfxType.VarChar, drSubscriber["Alias"].ToString());
      lCxn.AddCommandParam("pDisplayName", IfxType.VarChar, pDisplayName);
      lCxn.AddCommandParam("pLocationObjectID", IfxType.Char, lCxn.PrimaryLocationObjectId);
      lCxn.AddCommandParam("pTemplateAlias", IfxType.VarChar, lTemplateAlias);
      
      lDbFetchResult = lCxn.ExecuteProc(out pNewObjectId, "pObjectId", false);
      if (!lDbFetchResult.Successful) Logger.Log("(error) creating user in CreateNewUserWithoutMailbox on Users.cs:" + lDbFetchResult, true, true, false, false, false, false, false);      
    }

    /// <summary>
    /// Converts a phone speed value that might be out of range for connection to an in range value since connection
    /// only allows specific whole number values.  You specify what your system thinks the system speed might be and
    /// it returns the actual value we should save in connection.
    /// </summary>
    /// <param name="pSpeed">Speed value in the backup that might be out of connection range</param>
    static int ForceSpeedToConnectionRange(String pSpeed)
    {
      if (String.IsNullOrEmpty(pSpeed)) return 100;
      int lVal;
      if (!int.TryParse(pSpeed, out lVal))
      {
        Logger.Log("(warning) non numeric speed value encountered in ForceSpeedToConnectionRange:" + pSpeed, true, true, false, false, false, false, false);
        return 100;
      }
      if (lVal < 1) return 100;
      // Connection only accepts speeds of 50, 100, 150 and 200. Exact matches pass through
      // unchanged, and empty, non-numeric or sub-1 values fall back to 100.
      if (lVal == 50 || lVal == 100 || lVal == 150 || lVal == 200) return lVal;
      //from here we need to actually start guessing based on a weighted range
      if (lVal < 76) return 50;
      if (lVal < 126) return 100;
      if (lVal < 176) return 150;
      return 200;
    }

    /// <summary>
    /// Converts a phone volume value that might be out of range for connection to an in range value since connection
    /// only allows specific whole number values.  You specify what your system thinks the system volume might be and
    /// it returns the actual value we should save in connection.
    /// </summary>
    /// <param name="pVolume">Volume value in the backup that might be out of connection range</param>
    static int ForceVolumeToConnectionRange(String pVolume)
    {
      if (String.IsNullOrEmpty(pVolume)) return 50;
      int lVal;
      if (!int.TryParse(pVolume, out lVal))
      {
        Logger.Log("(warning) non numeric volume value encountered in ForceVolumeToConnectionRange:" + pVolume, true, true, false, false, false, false, false);
        return 50;
      }
      if (lVal < 1) return 50;
      // The allowed volumes are 25, 50 and 100. Empty, non-numeric or sub-1 values fall back to
      // 50.
      if (lVal == 50 || lVal == 25 || lVal == 100) return lVal;
      //from here we need to actually start guessing based on a weighted range
      if (lVal < 37) return 25;
      if (lVal < 76) return 50;
      return 100;
    }

    /// <summary>
    /// CXN does not allow non alphanumeric characters in their phone numbers, so here we're just stripping out everything
    /// that is not a number or letter and returning the result.  This function does not perform any special parsing of
    /// the phone number as I could be guessing to much at the format the customer is using and which non alpha characters
    /// should or should not be striped.
    /// </summary>
    /// <param name="pPhoneNumber">phone number originally in the database</param>
    private static string ForcePhoneNumberToConnectionFormat(string pPhoneNumber)
    {
      if (String.IsNullOrEmpty(pPhoneNumber)) return "";
      var lResult = "";
      foreach (var lCh in pPhoneNumber)
      {
        // Only letters and digits are kept, so spaces, dashes, plus signs and parentheses are all
        // removed. Worked example: "(555) 123-4567" becomes "5551234567". Because IsLetterOrDigit
        // is Unicode-aware, non-ASCII letters and digits are kept too.
        if (Char.IsLetterOrDigit(lCh))
        {
          lResult += lCh;
        }
      }
      // A warning is logged only when characters were actually removed. A null or empty input
      // returns an empty string without any warning.
      if (!lResult.Equals(pPhoneNumber))
      {
        Logger.Log(String.Format(
          "(warning) phone number field for notification device had to be reformatted to match Connection rules for this field.  The string [{0}] was updated to [{1}]", pPhoneNumber, lResult), true, true, false, false, false, false, false);
      }
      return lResult;
    }

    /// <summary>
    /// Updates a record in the database telling us what the objectid is of the newly created subscriber to replace a particular object id.
    /// </summary>
    /// <param name="pMdbObjectId">the base objectid as found in the backed up copy of the directory</param>
    /// <param name="pVmNewObjectid">the objectid that the system recreated for the objectid in the backup</param>
    /// <param name="pVmNewCallHandlerObjectId">the objectid that the system recreated for the call handler of the object id in the backup</param>
    public static void UpdateMappedObjectIdForSubscriber(String pMdbObjectId, String pVmNewObjectid, String pVmNewCallHandlerObjectId)
    {
      // When the subscriber mapping cannot be written, the call handler mapping is skipped as
      // well. This keeps the call handler from being mapped while its owner is not.
      if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE Subscribers SET NewObjectId=? WHERE ObjectId=?", pVmNewObjectid, pMdbObjectId))
      {
        Logger.Log("(error) updating newObjectID mapping for user in UpdateMappedObjectIdForSubscriber on Users.cs", true, true, false, false, false, false, false);
        return; //proceed no further
      }
      // Only the primary call handler owned by this subscriber is mapped, matched through its
      // RecipientObjectId.
      if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CallHandlers SET NewObjectId=? WHERE RecipientObjectId=? AND IsPrimary <>0", pVmNewCallHandlerObjectId, pMdbObjectId))
      {
        Logger.Log("(error) updating newObjectID mapping for call handler in UpdateMappedObjectIdForSubscriber on Users.cs", true, true, false, false, false, false, false);
      }
    }

    /// <summary>
    /// Updates a record in the database telling us what the objectid is of the newly created object to replace a particular object id.
    /// </summary>
    /// <param name="pMdbObjectId">the base objectid as found in the backed up copy of the directory</param>
    /// <param name="pVmNewObjectid">the objectid that the system recreated for the objectid in the backup</param>
    public static void UpdateMappedObjectIdForUserWithoutMailbox(String pMdbObjectId, String pVmNewObjectid)
    {
      if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CUC_AdminUsers SET NewObjectId=? WHERE ObjectId=?", pVmNewObjectid, pMdbObjectId))
      {
        Logger.Log("(error) updating newObjectID mapping for user in UpdateMappedObjectIdForUserWithoutMailbox on Users.cs", true, true, false, false, false, false, false);
      }
    }
  }
}
