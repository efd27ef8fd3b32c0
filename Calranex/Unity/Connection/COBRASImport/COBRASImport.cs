namespace Calranex.Unity.Connection.COBRASImport
{
    using System;

    #region Enumerations for CLI options and search objects

    /// <summary>
    /// The list of application CLI options for command calls
    /// </summary>
    public enum CliOptions
    {
        /// <summary>
        /// Disables secure messaging notification devices during restore
        /// </summary>
        DisableNotificationDevicesDuringRestore = 0,
        /// <summary>
        /// Show speed dialogs during restore operations
        /// </summary>
        SpeedDialogs = 1,
        /// <summary>
        /// Share on box logins of object mailboxes
        /// </summary>
        ShareLoginInfo = 2,
        /// <summary>
        /// Restore routing rules
        /// </summary>
        RestoreRoutingRules = 3,
        /// <summary>
        /// Post pend nonexisting routing rule names with "(deactivated - restored)" 
        /// </summary>
        PostPendRoutingRuleNames = 4,

        /// <summary>
        /// Pause after sending an email, and wait for confirmation
        /// </summary>
        PauseAfterEmailSend = 5,
        /// <summary>
        /// Pause after uploading a wav file, and wait for confirmation
        /// </summary>
        PauseAfterWavUpload = 6,

        /// <summary>
        /// Backup source server is a warm standby. 
        /// </summary>
        ForceHotMode = 7,

        /// <summary>
        /// Backup source server is a cold standby. 
        /// </summary>
        ForceBriefcase = 8,

        /// <summary>
        /// Skip Version Check. 
        /// </summary>
        SkipVerCheck = 9,

        /// <summary>
        /// Run in silent mode. 
        /// </summary>
        SilentCli = 10,

        /// <summary>
        /// If persona found, look for MDB files in all subdirectories of archive. 
        /// </summary>
        ConvertAllStreamFiles = 11,

        /// <summary>
        /// Debug mode, write debug messages to log
        /// </summary>
        Debug = 12,
    }

    /// <summary>
    /// The Unity search objects
    /// </summary>
    public enum SearchObjectType
    {
        /// <summary>
        /// The explicit numbers keep the values fixed when members are added or reordered. Any
        /// value stored or passed elsewhere depends on them staying the same.
        /// </summary>
        CallHandler = 0,
        Cos = 1,
        DistributionList = 2,
        ExternalService = 3,
        FaxServer = 4,
        InterviewHandler = 5,
        MessageStore = 6,
        /// <summary>
        /// The values 0 to 19 have no gaps here, but only 19 is out of order.
        /// </summary>
        NameLookupHandler = 7,
        NotificationTemplate = 8,
        Partition = 9,
        PostGreetingRecording = 10,
        Schedule = 11,
        SearchSpace = 12,
        SmppProvider = 13,
        Subscriber = 14,
        /// <summary>
        /// Values are declared out of numeric order: 19 sits between 14 and 15, so the declaration
        /// order does not follow the numbers. Pick new values by number, not by position.
        /// </summary>
        UserWithoutMailbox = 19,
        Switch = 15,
        /// <summary>
        /// These two member names are lowercase and misspelled. Renaming them changes their
        /// ToString and Enum.Parse text, so any stored or typed name stops matching.
        /// </summary>
        routingrule = 16,
        authentcationrule = 17,
        CustomKeyMap = 18,
    }

    /// <summary>
    /// The restore operation type
    /// </summary>
    public enum COBRASRestoreType
    {
        /// <summary>Restoring from a Briefcase</summary>
        Briefcase,
        /// <summary>Restoring from a warm-standby server</summary>
        HotModeConnectionToConnection,
        /// <summary>Not acquired task relization level</summary>
        Undefined,
        /// <summary>Restoring from DB Backup in Connection 10.5 - New mode</summary>
        TenantModeBackupToTenantSystem,
        /// <summary>Restoring from DB Backup in Connection 10.5 - New mode</summary>
        TenantModeBackupToStandalone,
        /// <summary>Restoring from DB Backup in Connection 10.5 - New mode</summary>
        StandalonetoTenantBackup
    }

    #endregion
}
namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    using System;

    #region Enumerations for Stream object types

    /// <summary>
    /// The Unity Stream object types
    /// </summary>
    public enum StreamObjectType
    {
        // these are used within the 'StreamFiles' collection
        VoiceName = 0,
        /// <summary>
        /// These values follow VoiceName = 0 implicitly and count up by one. Inserting a member
        /// above them shifts every later number.
        /// </summary>
        Greeting = 1,
        PostGreetingRecording = 2,
        /// <summary>
        /// Interview Handler Question Streamfile
        /// </summary>
        InterviewHandlerQuestion = 3,
        /// <summary>
        /// Name Lookup Handler Greeting Stream File
        /// </summary>
        NameLookupHandlerGreeting = 4,
    }

    #endregion
}
