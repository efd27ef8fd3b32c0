-- Stands in for the output of the backup tool that makes the directory backups this program
-- imports: the tables and columns the import reads, with a few rows of each kind. stubs/sample
-- turns it into backup.mdb (a SQLite file, see stubs/OleDb). Text compares ignore case, as in Access.
CREATE TABLE VersionInfo (UnityVersionMajor INT, UnityVersionMinor INT, UnityVersionBuild INT, UnityVersionRev INT,
  UnityVersionbCUC BOOLEAN, BackupType INT, UnityServerName TEXT COLLATE NOCASE, BackedupServerName TEXT COLLATE NOCASE,
  BackupStartTime DATETIME, UserName TEXT, DomainName TEXT);
INSERT INTO VersionInfo (UnityVersionMajor, UnityVersionMinor, UnityVersionBuild, UnityVersionRev, UnityVersionbCUC, BackupType, UnityServerName, BackedupServerName, BackupStartTime, UserName, DomainName) VALUES (14, 0, 10000, 1, 1, 0, 'cuctarget', 'cuctarget', '2026-11-30 22:15:00', 'backupadmin', 'example.local');

CREATE TABLE MDBVersion (Version INT);
INSERT INTO MDBVersion (Version) VALUES (60);

CREATE TABLE ProblemReport (MDBObjectID TEXT, ObjectType INT, SubObjectName TEXT, ProblemDescription TEXT);

CREATE TABLE CUC_Partition (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Name TEXT COLLATE NOCASE, Description TEXT,
  Selected BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '');
INSERT INTO CUC_Partition (ObjectID, Name) VALUES ('b-part-1', 'cuctarget Partition'), ('b-part-2', 'Old Partition');

CREATE TABLE COS (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, NewObjectID TEXT DEFAULT '');
INSERT INTO COS (ObjectID, DisplayName) VALUES ('b-cos-1', 'Voice Mail User COS');

CREATE TABLE Subscribers (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, FirstName TEXT, LastName TEXT,
  DisplayName TEXT COLLATE NOCASE, DTMFAccessID TEXT, CallHandlerObjectID TEXT, COSObjectID TEXT, PartitionObjectID TEXT,
  LocationObjectID TEXT, MediaSwitchObjectID TEXT, SwitchID TEXT, Language INT DEFAULT 1033, IsTemplate BOOLEAN DEFAULT 0,
  Undeletable BOOLEAN DEFAULT 0, VoiceName BLOB, Selected BOOLEAN DEFAULT 0, New BOOLEAN DEFAULT 0, Overwrite BOOLEAN DEFAULT 0,
  Modified BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '', NewPartitionObjectID TEXT DEFAULT '',
  ConversationName TEXT COLLATE NOCASE, DeliveryReceiptAction INT, DLobjectId TEXT COLLATE NOCASE, EmailAction INT, EmailAddress TEXT COLLATE NOCASE, exitobjectid TEXT COLLATE NOCASE, FaxAction INT, FaxServerObjectId TEXT COLLATE NOCASE, MailstoreObjectID TEXT COLLATE NOCASE, PWCantChange BOOLEAN DEFAULT 0, PWCredentialPolicyId TEXT COLLATE NOCASE, PWDoesntEXpire BOOLEAN DEFAULT 0, PWDTMF TEXT COLLATE NOCASE, PWHashSeed TEXT COLLATE NOCASE, PWMustChange BOOLEAN DEFAULT 0, ReferralExtension TEXT COLLATE NOCASE, RelayAddress TEXT COLLATE NOCASE, Roles TEXT COLLATE NOCASE, SearchByExtensionSearchSpaceObjectID TEXT COLLATE NOCASE, SearchByNameSearchSpaceObjectID TEXT COLLATE NOCASE, SMTPAddress TEXT COLLATE NOCASE, SubscriberObjectId TEXT COLLATE NOCASE, VoiceMailAction INT, WebCredentialPolicyId TEXT COLLATE NOCASE, WebPW TEXT COLLATE NOCASE, WebPWCantChange BOOLEAN DEFAULT 0, WebPWDoesntExpire BOOLEAN DEFAULT 0, WebPWMustChange BOOLEAN DEFAULT 0);
INSERT INTO Subscribers (ObjectID, Alias, FirstName, LastName, DisplayName, DTMFAccessID, CallHandlerObjectID, COSObjectID, PartitionObjectID)
VALUES ('user-1', 'jsmith', 'John', 'Smith', 'John Smith', '2001', 'ch-u1', 'b-cos-1', 'b-part-1'),
       ('user-3', 'akhan', 'Amira', 'Khan', 'Amira Khan', '2002', 'ch-u3', 'b-cos-1', 'b-part-1');

CREATE TABLE CallHandlers (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, TextName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  DTMFAccessID TEXT, PartitionObjectID TEXT, IsPrimary BOOLEAN DEFAULT 0, RecipientObjectID TEXT, AdministratorObjectID TEXT,
  PostGreetingRecordingObjectID TEXT, PlayAfterMessageRecordingObjectID TEXT, VoiceName BLOB, IsTemplate BOOLEAN DEFAULT 0,
  Selected BOOLEAN DEFAULT 0, New BOOLEAN DEFAULT 0, Overwrite BOOLEAN DEFAULT 0, Modified BOOLEAN DEFAULT 0,
  NewObjectID TEXT DEFAULT '', NewPartitionObjectID TEXT DEFAULT '',
  aftermessageObjectID TEXT COLLATE NOCASE, CallSearchSpaceObjectID TEXT COLLATE NOCASE, MediaSwitchObjectID TEXT COLLATE NOCASE, ScheduleObjectName TEXT COLLATE NOCASE, SwitchID INT);
INSERT INTO CallHandlers (ObjectID, TextName, DisplayName, DTMFAccessID, PartitionObjectID, IsPrimary, RecipientObjectID)
VALUES ('ch-2', 'Sales', 'Sales', '3001', 'b-part-1', 0, 'user-1'),
       ('ch-1', 'Opening Greeting', 'Opening Greeting', '', 'b-part-1', 0, 'user-3'),
       ('ch-3', 'Support', 'Support', '3002', 'b-part-2', 0, 'user-1'),
       ('ch-u1', 'John Smith', 'John Smith', '', 'b-part-1', 1, 'user-1'),
       ('ch-u3', 'Amira Khan', 'Amira Khan', '', 'b-part-1', 1, 'user-3');

CREATE TABLE PublicDistributionLists (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  DTMFAccessID TEXT, PartitionObjectID TEXT, VoiceName BLOB, Selected BOOLEAN DEFAULT 0, New BOOLEAN DEFAULT 0,
  NewObjectID TEXT DEFAULT '', NewPartitionObjectID TEXT DEFAULT '');
INSERT INTO PublicDistributionLists (ObjectID, Alias, DisplayName, DTMFAccessID, PartitionObjectID)
VALUES ('dl-2', 'salesteam', 'Sales Team', '4001', 'b-part-1'),
       ('dl-1', 'allvoicemailusers', 'All Voice Mail Users', '', 'b-part-1');

CREATE TABLE PublicDistributionListMembers (DLObjectID TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE);
INSERT INTO PublicDistributionListMembers (DLObjectID, SubscriberObjectID) VALUES ('dl-2', 'user-1'), ('dl-2', 'user-3'), ('dl-1', 'user-3');

CREATE TABLE NameLookupHandlers (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  DTMFAccessID TEXT, PartitionObjectID TEXT, SearchScopeObjectID TEXT, ExitObjectID TEXT, NoInputObjectID TEXT,
  NoSelectionObjectID TEXT, ZeroObjectID TEXT, VoiceName BLOB, Selected BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '',
  NewPartitionObjectID TEXT DEFAULT '');
INSERT INTO NameLookupHandlers (ObjectID, Alias, DisplayName, DTMFAccessID, PartitionObjectID, ExitObjectID, ZeroObjectID)
VALUES ('nl-1', 'companydirectory', 'Company Directory', '5001', 'b-part-1', 'ch-1', 'ch-2'),
       ('nl-2', 'salesdirectory', 'Sales Directory', '5002', 'b-part-2', 'ch-2', '');

CREATE TABLE Interviewers (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  DTMFAccessID TEXT, PartitionObjectID TEXT, RecipientObjectID TEXT, AfterMessageObjectID TEXT, VoiceName BLOB,
  Selected BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '', NewPartitionObjectID TEXT DEFAULT '');
INSERT INTO Interviewers (ObjectID, Alias, DisplayName, DTMFAccessID, PartitionObjectID, RecipientObjectID)
VALUES ('ih-1', 'survey', 'Customer Survey', '6001', 'b-part-1', 'user-1'),
       ('ih-2', 'jobline', 'Job Line', '6002', 'b-part-2', 'user-3');

CREATE TABLE CUC_PostGreetingRecording (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE,
  Selected BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '');
INSERT INTO CUC_PostGreetingRecording (ObjectID, DisplayName) VALUES ('pgr-1', 'Call Recording Notice');

CREATE TABLE CUC_PostGreetingRecordingStreams (PostGreetingRecordingObjectID TEXT COLLATE NOCASE, LanguageCode INT, Stream BLOB);

CREATE TABLE Schedules (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, IsHoliday BOOLEAN DEFAULT 0,
  Selected BOOLEAN DEFAULT 0, New BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '', NewDisplayName TEXT DEFAULT '');
INSERT INTO Schedules (ObjectID, DisplayName) VALUES ('sched-1', 'Weekdays'), ('b-sched-2', 'Weekends');
CREATE TABLE CUC_Schedules (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, NewObjectID TEXT DEFAULT '',
  IsHoliday BOOLEAN DEFAULT 0);

CREATE TABLE CUC_RoutingRules (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, Undeletable BOOLEAN DEFAULT 0,
  RuleIndex INT, State INT, Type INT, Selected BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '',
  NewSearchSpaceObjectID TEXT COLLATE NOCASE DEFAULT '', Route_TargetHandlerObjectid TEXT COLLATE NOCASE, SearchSpaceObjectID TEXT COLLATE NOCASE);
INSERT INTO CUC_RoutingRules (ObjectID, DisplayName, Undeletable, RuleIndex, State, Type)
VALUES ('rr-0', 'Attempt Sign-In', 1, 0, 0, 2), ('rr-1', 'After Hours', 0, 1, 0, 1), ('rr-2', 'Sales Line', 0, 2, 0, 1);
CREATE TABLE RoutingRules (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, Selected BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '',
  ActionObjectID TEXT COLLATE NOCASE);

CREATE TABLE CUC_AdminUsers (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, FirstName TEXT, LastName TEXT,
  DisplayName TEXT COLLATE NOCASE, DTMFAccessID TEXT, LocationObjectID TEXT, Undeletable BOOLEAN DEFAULT 0,
  Selected BOOLEAN DEFAULT 0, New BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '',
  PWHashSeed TEXT COLLATE NOCASE, Roles TEXT COLLATE NOCASE, WebCredentialPolicyId TEXT COLLATE NOCASE, WebPW TEXT COLLATE NOCASE, WebPWCantChange BOOLEAN DEFAULT 0, WebPWDoesntExpire BOOLEAN DEFAULT 0, WebPWMustChange BOOLEAN DEFAULT 0);
INSERT INTO CUC_AdminUsers (ObjectID, Alias, FirstName, LastName, DisplayName, LocationObjectID)
VALUES ('admin-1', 'helpdesk', 'Help', 'Desk', 'Help Desk', 'loc-1'), ('b-admin-2', 'auditor', 'Audit', 'Or', 'Auditor', 'loc-1');

CREATE TABLE CUC_KeyMapAction (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, ConversationName TEXT COLLATE NOCASE, KeySequence TEXT, Action INT,
  Selected BOOLEAN DEFAULT 0, NewConversationName TEXT DEFAULT '');
INSERT INTO CUC_KeyMapAction (ObjectID, ConversationName, KeySequence, Action) VALUES ('km-1', 'SubMenu_Alternate_Custom1', '1', 2);

CREATE TABLE Switches (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, SwitchID INT, NewObjectID TEXT DEFAULT '');
INSERT INTO Switches (ObjectID, DisplayName, SwitchID) VALUES ('ms-1', 'PhoneSystem', 0);

CREATE TABLE DTMFAccessID (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, ParentObjectID TEXT COLLATE NOCASE, DTMFAccessID TEXT,
  PartitionObjectID TEXT COLLATE NOCASE, NewObjectID TEXT DEFAULT '');
INSERT INTO DTMFAccessID (ObjectID, ParentObjectID, DTMFAccessID, PartitionObjectID)
VALUES ('dtmf-1', 'user-1', '2001', 'b-part-1'), ('dtmf-2', 'user-3', '2002', 'b-part-2'), ('dtmf-3', 'ch-2', '3001', 'b-part-1'),
       ('dtmf-4', 'dl-2', '4001', 'b-part-1'), ('dtmf-5', 'nl-1', '5001', 'b-part-1'), ('dtmf-6', 'ih-1', '6001', 'b-part-1');

CREATE TABLE CUC_SearchSpace (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Name TEXT COLLATE NOCASE, NewObjectID TEXT DEFAULT '');
INSERT INTO CUC_SearchSpace (ObjectID, Name) VALUES ('b-ss-1', 'cuctarget Search Space');
CREATE TABLE CUC_NotifierRules (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, NewObjectID TEXT DEFAULT '',
  NotificationDeviceObjectID TEXT COLLATE NOCASE, SubscriberObjectId TEXT COLLATE NOCASE);
CREATE TABLE CUC_Mailstores (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, NewObjectID TEXT DEFAULT '');
INSERT INTO CUC_Mailstores (ObjectID, DisplayName) VALUES ('b-ms-1', 'Unity Messaging Database');
CREATE TABLE CUC_FaxServer (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, FaxServerName TEXT COLLATE NOCASE, NewObjectID TEXT DEFAULT '');
CREATE TABLE CUC_ExternalService (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, ServerType INT, NewObjectID TEXT DEFAULT '');
CREATE TABLE CUC_SubscriberExternalServiceMap (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, SubscriberObjectID TEXT COLLATE NOCASE,
  ExternalServiceObjectID TEXT COLLATE NOCASE);
CREATE TABLE CUC_SMPPProvider (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, TextName TEXT COLLATE NOCASE, NewObjectID TEXT DEFAULT '',
  Selected BOOLEAN DEFAULT 0);
CREATE TABLE SyncTickets (ObjectID TEXT);
CREATE TABLE DisabledNotificationDevices (ObjectID TEXT, SubscriberObjectID TEXT, DeviceType INT);
CREATE TABLE Tenant (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, NewObjectID TEXT DEFAULT '',
  TenantSmtpDomain TEXT COLLATE NOCASE);

-- Further tables the pages and the import read
CREATE TABLE contactrules (Alias TEXT COLLATE NOCASE, ParentObjectID TEXT COLLATE NOCASE, SwitchID INT);
CREATE TABLE credentialpolicy (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, NewDisplayName TEXT COLLATE NOCASE DEFAULT '', NewObjectId TEXT COLLATE NOCASE DEFAULT '');
CREATE TABLE cuc_alternatecontactnumbers (MenuEntryObjectID TEXT COLLATE NOCASE);
CREATE TABLE cuc_alternatenames (GlobalUserObjectId TEXT COLLATE NOCASE);
CREATE TABLE cuc_callhandlerowners (CallHandlerObjectID TEXT COLLATE NOCASE, DistributionListObjectID TEXT COLLATE NOCASE, UserObjectID TEXT COLLATE NOCASE);
CREATE TABLE cuc_devicecustomconvsettings (DTMFAccessIDObjectID TEXT COLLATE NOCASE);
CREATE TABLE cuc_greetingstreams (CallHandlerObjectID TEXT COLLATE NOCASE, Greeting BLOB, GreetingType TEXT COLLATE NOCASE, LanguageCode INT, StreamName TEXT COLLATE NOCASE);
CREATE TABLE cuc_mediaserver (MediaServerPrimaryHostName TEXT COLLATE NOCASE, UserName TEXT COLLATE NOCASE);
CREATE TABLE cuc_notificationdeviceconversation (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE cuc_notificationdevicehtml (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE cuc_notificationdevicepager (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE cuc_notificationdevicesms (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE cuc_notificationdevicesmtp (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE cuc_notificationtemplate (NewObjectId TEXT COLLATE NOCASE DEFAULT '', NotificationTemplateId INT, notificationtemplatename TEXT COLLATE NOCASE, Selected BOOLEAN DEFAULT 0, SubscriberObjectId TEXT COLLATE NOCASE);
CREATE TABLE cuc_phonenumber (Owner_UserObjectID TEXT COLLATE NOCASE, PhoneNumber TEXT COLLATE NOCASE);
CREATE TABLE cuc_routingruleconditions (MediaSwitchObjectID TEXT COLLATE NOCASE, OperandValue TEXT COLLATE NOCASE, RoutingRuleObjectID TEXT COLLATE NOCASE);
CREATE TABLE cuc_scheduledetail (ScheduleObjectID TEXT COLLATE NOCASE);
CREATE TABLE cuc_schedulesetmembermap (Exclude BOOLEAN DEFAULT 0, ScheduleObjectId TEXT COLLATE NOCASE, ScheduleSetObjectId TEXT COLLATE NOCASE);
CREATE TABLE cuc_schedulesets (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE);
CREATE TABLE cuc_timezone (LocalizationKey TEXT COLLATE NOCASE, TimezoneId INT);
CREATE TABLE interviewquestions (Alias TEXT COLLATE NOCASE, ParentObjectID TEXT COLLATE NOCASE, Stream BLOB);
CREATE TABLE menuentries (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Action INT, Alias TEXT COLLATE NOCASE, DestinationObjectID TEXT COLLATE NOCASE, ParentObjectid TEXT COLLATE NOCASE);
CREATE TABLE messages (IsSecure BOOLEAN DEFAULT 0, ToSubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE messagingrules (Alias TEXT COLLATE NOCASE, DestinationObjectID TEXT COLLATE NOCASE, Greeting BLOB, ParentObjectid TEXT COLLATE NOCASE);
CREATE TABLE mru (ParentObjectID TEXT COLLATE NOCASE);
CREATE TABLE mwidevices (ParentObjectID TEXT COLLATE NOCASE);
CREATE TABLE notificationdevices (DeviceType INT, MediaSwitchObjectID TEXT COLLATE NOCASE, ParentObjectID TEXT COLLATE NOCASE, SwitchID INT);
CREATE TABLE objectmappinghistory (MDBObjectID TEXT COLLATE NOCASE, MDBObjectType INT, VMObjectID TEXT COLLATE NOCASE, VMServerName TEXT COLLATE NOCASE);
CREATE TABLE privatelistmembers (ParentObjectID TEXT COLLATE NOCASE);
CREATE TABLE privatelists (DTMFAccessId TEXT COLLATE NOCASE, ParentObjectID TEXT COLLATE NOCASE, VoiceName BLOB);
CREATE TABLE smtpproxy (SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE videoentries (CallHandlerObjectId TEXT COLLATE NOCASE, GreetingType TEXT COLLATE NOCASE);
