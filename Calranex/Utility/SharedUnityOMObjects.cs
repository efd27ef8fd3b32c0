namespace Calranex.Utility
{
    using System;

    /// <summary>
    /// The Action types for a Call Action
    /// </summary>
    public enum UnityActionType
    {
        /// <summary>Ignore</summary>
        Ignore,
        /// <summary>Hangup the Call</summary>
        HangUp,
        /// <summary>GoTo</summary>
        GoTo,
        /// <summary>EventError</summary>
        Error,
        /// <summary>TakeMessage</summary>
        TakeMessage,
        /// <summary>SkipGreeting</summary>
        SkipGreeting,
        /// <summary>RestartGreeting</summary>
        RestartGreeting,
        /// <summary>Transfer to Alternate Extension</summary>
        TransferToAlternateContactNumber,
        /// <summary>Route it from the Next Routing Rule</summary>
        RouteFromNextRule,
    }

    /// <summary>
    /// The addressing mode for a Subscriber
    /// </summary>
    public enum UnityAddressingMode
    {
        /// <summary>DTMF using Last Name first</summary>
        LastNameFirst,
        /// <summary>DTMF using the Extension</summary>
        Extension,
        /// <summary>DTMF using the First Name first</summary>
        FirstNameFirst,
    }

    /// <summary>
    /// The alternate extension type
    /// </summary>
    public enum UnityAlternateExtensionType
    {
        /// <summary>Primary</summary>
        Primary,
        /// <summary>AdminAdded1</summary>
        AdminAdded1,
        /// <summary>AdminAdded2</summary>
        AdminAdded2,
        /// <summary>AdminAdded3</summary>
        AdminAdded3,
        /// <summary>AdminAdded4</summary>
        AdminAdded4,
        /// <summary>AdminAdded5</summary>
        AdminAdded5,
        /// <summary>AdminAdded6</summary>
        AdminAdded6,
        /// <summary>AdminAdded7</summary>
        AdminAdded7,
        /// <summary>AdminAdded8</summary>
        AdminAdded8,
        /// <summary>AdminAdded9</summary>
        AdminAdded9,
        /// <summary>AdminAdded10</summary>
        AdminAdded10,

        /// <summary>UserAdded1</summary>
        UserAdded1,
        /// <summary>UserAdded2</summary>
        UserAdded2,
        /// <summary>UserAdded3</summary>
        UserAdded3,
        /// <summary>UserAdded4</summary>
        UserAdded4,
        /// <summary>UserAdded5</summary>
        UserAdded5,
        /// <summary>UserAdded6</summary>
        UserAdded6,
        /// <summary>UserAdded7</summary>
        UserAdded7,
        /// <summary>UserAdded8</summary>
        UserAdded8,
        /// <summary>UserAdded9</summary>
        UserAdded9,
        /// <summary>UserAdded10</summary>
        UserAdded10,
    }

    /// <summary>
    /// The clock mode for a Subscriber
    /// </summary>
    public enum UnityClockMode
    {
        /// <summary>Use the system default clock mode to determine the Subscriber clock mode</summary>
        SystemDefaultClock,
        /// <summary>12-hour clock</summary>
        HourClock12,
        /// <summary>24-hour clock</summary>
        HourClock24,
    }

    /// <summary>
    /// The credential types for Calranex Unity Subscriberaccounts
    /// </summary>
    public enum UnityCredentialType
    {
        /// <summary>System generated credential</summary>
        GuiPassword = 3,
        /// <summary>System generated meassage access credential (Subscriber PIN)</summary>
        PhonePin = 4,
    }

    /// <summary>
    /// The various notification device types
    /// </summary>
    public enum UnityNotificationDeviceType
    {
        /// <summary>Phone</summary>
        Phone = 1,
        /// <summary>Pager</summary>
        Pager = 2,
        /// <summary>Fax</summary>
        Fax = 3,
        /// <summary>SMTP</summary>
        SMTP = 4,
        /// <summary>SMS</summary>
        SMS = 6,
        /// <summary>MP3 File</summary>
        MP3 = 7,
    }

    /// <summary>
    /// The available event types for a notification device: enumeration order from the Calranex Unity database
    /// </summary>
    public enum UnityNotificationEventTypes
    {
        /// <summary>Notify on any new message</summary>
        AllMessage,
        /// <summary>Notify on new fax message</summary>
        NewFax,
        /// <summary>Notify on new urgent fax message</summary>
        NewUrgentFax,
        /// <summary>Notify on new voice mail message</summary>
        NewVoiceMail,
        /// <summary>Notify on new urgent voice mail message</summary>
        NewUrgentVoiceMail,
        /// <summary>Notify on new dispatch message</summary>
        DispatchMessage,
        /// <summary>Notify on new urgent dispatch message</summary>
        UrgentDispatchMessage,
    }

    /// <summary>
    /// The object types from the Unity API
    /// </summary>
    public enum UnityObjectType
    {
        /// <summary>Null Type</summary>
        NullType = 0,
        /// <summary>Subscriber</summary>
        Subscriber = 1,
        /// <summary>Distribution List</summary>
        DistributionList = 2,
        /// <summary>Call Handler</summary>
        CallHandler = 3,
        /// <summary>Interview Handler</summary>
        InterviewHandler = 5,
        /// <summary>Directory Handler - Name Lookup Handler</summary>
        NameLookupHandler = 6,
        /// <summary>Class of Service</summary>
        Cos = 8,
        /// <summary>Credential Policy</summary>
        CredentialPolicy = 11,
        /// <summary>Schedules</summary>
        Schedules = 7,
        /// <summary>Routing Rules</summary>
        RoutingRule = 103,
        /// <summary>Multitenant User with Mailbox</summary>
        User = 102,
        /// <summary>Multitenant Contact</summary>
        PersonalContact = 103,
        /// <summary>Multitenant System Contact</summary>
        SystemContact = 104,
        /// <summary>Global User Class</summary>
        GlobalUser = 105,
        /// <summary>Location Class</summary>
        Location,
        /// <summary>Partition</summary>
        Partition,
        /// <summary>Searchspace</summary>
        Searchspace,
        /// <summary>CustomKeyMap</summary>
        CustomKeyMap,
        /// <summary>PostGreetingRecording</summary>
        PostGreetingRecording,
        /// <summary>ExternalService</summary>
        ExternalService,
        /// <summary>Message Store</summary>
        Mailstore,
        /// <summary>FaxServer</summary>
        FaxServer,
        /// <summary>SmppProvider</summary>
        SmppProvider,
        /// <summary>NotificationTemplate</summary>
        NotificationTemplate,
        /// <summary>Holiday Schedule</summary>
        HolidaySchedule,
        /// <summary>Switch</summary>
        Switch = 101,
        /// <summary>Private Distribution List</summary>
        PrivateDistributionList = 64,
        /// <summary>Configuration Setting</summary>
        ConfigurationSetting = 117,
        /// <summary>Conversation</summary>
        CONVERSATION,
    }

    /// <summary>
    /// The greeting types
    /// </summary>
    public enum UnityPlayWhatType
    {
        /// <summary>SystemGreeting</summary>
        SystemGreeting,
        /// <summary>RecordedGreeting</summary>
        RecordedGreeting,
        /// <summary>NoGreeting</summary>
        NoGreeting,
    }

    /// <summary>
    /// The Subscriber menu to use for Subscriber option postings
    /// </summary>
    public enum UnitySubscriberConversationTui
    {
        /// <summary>
        /// Use the standard Subscriber menu
        /// </summary>
        SubMenu,

        /// <summary>
        /// Send Subscriber inside the custom menu
        /// </summary>
        SubMenu_Alternate_Custom,

        /// <summary>
        /// Send the Subscriber to the conversation entered as custom convoserver custom1
        /// </summary>
        SubMenu_Alternate_Custom1,

        /// <summary>
        /// Send the Subscriber to the conversation entered as custom convoserver custom2
        /// </summary>
        SubMenu_Alternate_Custom2,

        /// <summary>
        /// Send the Subscriber to the conversation entered as custom convoserver custom3
        /// </summary>
        SubMenu_Alternate_Custom3,

        /// <summary>
        /// Send the Subscriber to the conversation entered as custom convoserver custom4
        /// </summary>
        SubMenu_Alternate_Custom4,

        /// <summary>
        /// Send the Subscriber to the conversation entered as custom convoserver custom5
        /// </summary>
        SubMenu_Alternate_Custom5,

        /// <summary>
        /// Send the Subscriber to the conversation entered as custom convoserver custom6
        /// </summary>
        SubMenu_Alternate_Custom6,

        /// <summary>
        /// Send the Subscriber to the interveiw handler menu
        /// </summary>
        SubMenu_AlternateI,

        /// <summary>
        /// Send the Subscriber to the directory search menu
        /// </summary>
        SubMenu_AlternateN,

        /// <summary>
        /// Send the Subscriber to the personal settings menu
        /// </summary>
        SubMenu_AlternateS,

        /// <summary>
        /// Send the Subscriber to the Unified Messagingmenu
        /// </summary>
        SubMenu_AlternateX,

        /// <summary>
        /// No Subscriber opening greeting
        /// </summary>
        SubMenuOpt1,
    }

    /// <summary>
    /// The types of transfer actions for a call handler option
    /// </summary>
    public enum UnityTransferActionType
    {
        /// <summary>Play greeting (for x-number seconds during ring no answer transfers)</summary>
        PlayGreeting,
        /// <summary>Transfer the call</summary>
        Transfer,
    }

    /// <summary>
    /// The transfer option type
    /// </summary>
    public enum UnityTransferOptionType
    {
        /// <summary>Standard transfer</summary>
        Standard,
        /// <summary>Transfer for off-hour schedules</summary>
        OffHours,
        /// <summary>Alternate transfer</summary>
        Alternate,
    }

    /// <summary>
    /// The types of transfer types for a call handler
    /// </summary>
    public enum UnityTransferType
    {
        /// <summary>Unsupervised transfer</summary>
        Unsupervised,
        /// <summary>Supervised transfer</summary>
        Supervised,
    }

}

namespace Calranex.Utility
{
    /// <summary>The call actions of a handler menu entry, as the server numbers them</summary>
    public enum MenuAction
    {
        Ignore = 0,
        Hangup = 1,
        Conversation = 2,
        ErrorGreeting = 3,
        TakeMess = 4,
        SkipGreeting = 5,
        RepeatGreeting = 6,
        Transfer = 7,
        NextRoutingRule = 8,
    }

    /// <summary>What a handler does after a message is left (the MenuAction numbers)</summary>
    public enum AfterMessageActionType
    {
        Hangup = 1,
        GoTo = 2,
        RouteFromNextRule = 8,
    }

    /// <summary>The keys of a handler menu after 0-9</summary>
    public enum MenuEntryKeyType
    {
        Star = 10,
        Pound = 11,
    }

    /// <summary>Menu entry actions in the backup that need their own handling</summary>
    public enum MenuEntryActionType
    {
        Path = 2,
        GoToMainMenu = 7,
    }

    /// <summary>The exit actions of a user's conversation</summary>
    public enum UnityConversationShortcut
    {
        EXIT_CALL = 1,
        EXIT_CONVERSATION = 2,
    }

    /// <summary>Credential types on the server (the UnityCredentialType numbers)</summary>
    public enum CredentialType
    {
        Web = 3,
        TUI = 4,
    }

    public enum EncryptionType
    {
        Encryption = 3,
    }

    public enum SecurityCredentialEncryptionDetailsEnumValues
    {
        csec_algorithm_1_way_hash = 1,
    }

    public enum ConnectionStatus
    {
        Disconnected,
        Connected,
    }
}
