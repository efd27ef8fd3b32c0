-- The voice-mail server's database as the Informix stand-in serves it (one SQLite file per server,
-- made by stubs/sample): tables named after the server views the program reads, with the columns
-- it reads and writes, and a few seed rows. Text compares ignore case, as the server's views do.
CREATE TABLE dblogin (name TEXT COLLATE NOCASE, password TEXT);
INSERT INTO dblogin (name, password) VALUES ('administrator', 'ecsbulab');

CREATE TABLE vw_version (Version TEXT);
INSERT INTO vw_version (Version) VALUES ('14.0.1.10000-18');

CREATE TABLE vw_installedlanguage (LanguageCode INTEGER);
INSERT INTO vw_installedlanguage (LanguageCode) VALUES (1033);

CREATE TABLE vw_location (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE);
INSERT INTO vw_location (ObjectId, DisplayName) VALUES ('loc-1-0000-0000-0000-000000000000', 'cuctarget');
CREATE TABLE vw_locationvms (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, SmtpDomain TEXT, DefaultSearchSpaceObjectId TEXT);
INSERT INTO vw_locationvms (ObjectId, SmtpDomain, DefaultSearchSpaceObjectId) VALUES ('loc-1-0000-0000-0000-000000000000', 'cuctarget.example.local', 'ss-1-0000-0000-0000-000000000000');

CREATE TABLE vw_partition (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Name TEXT COLLATE NOCASE, Description TEXT, LocationObjectId TEXT);
INSERT INTO vw_partition (ObjectId, Name, Description, LocationObjectId) VALUES ('part-1-0000-0000-0000-000000000000', 'cuctarget Partition', 'Partition of cuctarget', 'loc-1-0000-0000-0000-000000000000'),
  ('part-2-0000-0000-0000-000000000000', 'Restored Partition', 'objects restored from older backups', 'loc-1-0000-0000-0000-000000000000');
CREATE TABLE vw_searchspace (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Name TEXT COLLATE NOCASE, Description TEXT, LocationObjectId TEXT);
INSERT INTO vw_searchspace (ObjectId, Name, Description, LocationObjectId) VALUES ('ss-1-0000-0000-0000-000000000000', 'cuctarget Search Space', '', 'loc-1-0000-0000-0000-000000000000');
CREATE TABLE vw_cos (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT);
INSERT INTO vw_cos (ObjectId, DisplayName, LocationObjectId) VALUES ('cos-1-0000-0000-0000-000000000000', 'Voice Mail User COS', 'loc-1-0000-0000-0000-000000000000');
CREATE TABLE vw_role (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, RoleName TEXT COLLATE NOCASE);
INSERT INTO vw_role (ObjectId, RoleName) VALUES ('role-1-0000-0000-0000-000000000000', 'Greeting Administrator');

CREATE TABLE vw_subscriber (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, FirstName TEXT, LastName TEXT,
  DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT, CallHandlerObjectId TEXT, CosObjectId TEXT, PartitionObjectId TEXT,
  LocationObjectId TEXT, MediaSwitchObjectId TEXT, IsTemplate INTEGER DEFAULT 0, Undeletable INTEGER DEFAULT 0,
  DistributionListObjectId TEXT COLLATE NOCASE, MailboxID TEXT COLLATE NOCASE, MailboxStoreObjectId TEXT COLLATE NOCASE, maildatabase TEXT COLLATE NOCASE, MemberGlobalUserObjectID TEXT COLLATE NOCASE, smtpaddress TEXT COLLATE NOCASE, UserObjectID TEXT COLLATE NOCASE,
  FaxServerObjectID TEXT COLLATE NOCASE, ReplacesGlobalUserObjectID TEXT COLLATE NOCASE, TemplateObjectID TEXT COLLATE NOCASE, TenantObjectId TEXT COLLATE NOCASE, AddressAfterRecord TEXT COLLATE NOCASE, AddressMode TEXT COLLATE NOCASE, BillingID TEXT COLLATE NOCASE, ConfirmDeleteDeletedMessage TEXT COLLATE NOCASE, ConfirmDeleteMultipleMessages TEXT COLLATE NOCASE, ConversationTUI TEXT COLLATE NOCASE, CreateSMTPProxyFromCorp TEXT COLLATE NOCASE, EmailAddress TEXT COLLATE NOCASE, EnableMessageLocator TEXT COLLATE NOCASE, EnAltGreetDontRingPhone TEXT COLLATE NOCASE, EnAltGreetPreventMsg TEXT COLLATE NOCASE, EnAltGreetPreventSkip TEXT COLLATE NOCASE, FirstDigitTimeout TEXT COLLATE NOCASE, GreetByName TEXT COLLATE NOCASE, InterDigitDelay TEXT COLLATE NOCASE, IsClockMode24Hour TEXT COLLATE NOCASE, IsSetForVMEnrollment TEXT COLLATE NOCASE, IsVMEnrolled TEXT COLLATE NOCASE, Language INTEGER, ListInDirectory TEXT COLLATE NOCASE, PromptSpeed TEXT COLLATE NOCASE, PromptVolume TEXT COLLATE NOCASE, RepeatMenu TEXT COLLATE NOCASE, RouteNDRToSender TEXT COLLATE NOCASE, SayAltGreetWarning TEXT COLLATE NOCASE, SayANI TEXT COLLATE NOCASE, SayCopiedNames TEXT COLLATE NOCASE, SayDistributionList TEXT COLLATE NOCASE, SayMsgNumber TEXT COLLATE NOCASE, SaySender TEXT COLLATE NOCASE, SaySenderExtension TEXT COLLATE NOCASE, SayTimestampAfter TEXT COLLATE NOCASE, SayTimestampBefore TEXT COLLATE NOCASE, SayTotalNew TEXT COLLATE NOCASE, SayTotalNewEmail TEXT COLLATE NOCASE, SayTotalNewFax TEXT COLLATE NOCASE, SayTotalNewVoice TEXT COLLATE NOCASE, SayTotalReceipts TEXT COLLATE NOCASE, SayTotalSaved TEXT COLLATE NOCASE, SendBroadcastMsg TEXT COLLATE NOCASE, SkipPasswordForKnownDevice TEXT COLLATE NOCASE, Speed TEXT COLLATE NOCASE, UpdateBroadcastMsg TEXT COLLATE NOCASE, UseBriefPrompts TEXT COLLATE NOCASE, UseShortPollForCache TEXT COLLATE NOCASE, UseVUI TEXT COLLATE NOCASE, VoiceNameRequired TEXT COLLATE NOCASE, Volume TEXT COLLATE NOCASE, VoiceName TEXT);
INSERT INTO vw_subscriber (ObjectId, Alias, FirstName, LastName, DisplayName, DTMFAccessId, CallHandlerObjectId, CosObjectId, PartitionObjectId, LocationObjectId)
VALUES ('user-1-0000-0000-0000-000000000000', 'jsmith', 'John', 'Smith', 'John Smith', '2001', 'ch-u1-0000-0000-0000-000000000000', 'cos-1-0000-0000-0000-000000000000', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000'),
       ('user-2-0000-0000-0000-000000000000', 'operator', 'Operator', '', 'Operator', '0', 'ch-u2-0000-0000-0000-000000000000', 'cos-1-0000-0000-0000-000000000000', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000'),
       ('user-3-0000-0000-0000-000000000000', 'akhan', 'Amira', 'Khan', 'Amira Khan', '2002', 'ch-u3-0000-0000-0000-000000000000', 'cos-1-0000-0000-0000-000000000000', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000');
CREATE TABLE vw_user (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT,
  DTMFAccessId TEXT COLLATE NOCASE,
  FirstName TEXT COLLATE NOCASE, LastName TEXT COLLATE NOCASE, TemplateAlias TEXT COLLATE NOCASE, Address TEXT COLLATE NOCASE, BillingID TEXT COLLATE NOCASE, Building TEXT COLLATE NOCASE, City TEXT COLLATE NOCASE, Country TEXT COLLATE NOCASE, CreateSMTPProxyFromCorp TEXT COLLATE NOCASE, Department TEXT COLLATE NOCASE, EmployeeID TEXT COLLATE NOCASE, Initials TEXT COLLATE NOCASE, Language INTEGER, Manager TEXT COLLATE NOCASE, PostalCode TEXT COLLATE NOCASE, State INTEGER, TimeZone TEXT COLLATE NOCASE, Title TEXT COLLATE NOCASE, UseDefaultTimeZone TEXT COLLATE NOCASE);
INSERT INTO vw_user (ObjectId, Alias, DisplayName, LocationObjectId) VALUES ('user-1-0000-0000-0000-000000000000', 'jsmith', 'John Smith', 'loc-1-0000-0000-0000-000000000000'), ('user-2-0000-0000-0000-000000000000', 'operator', 'Operator', 'loc-1-0000-0000-0000-000000000000'), ('user-3-0000-0000-0000-000000000000', 'akhan', 'Amira Khan', 'loc-1-0000-0000-0000-000000000000');
CREATE TABLE vw_globaluser (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT,
  DTMFAccessID TEXT COLLATE NOCASE, IsTemplate INTEGER DEFAULT 0);
INSERT INTO vw_globaluser (ObjectId, Alias, DisplayName, LocationObjectId) VALUES ('user-1-0000-0000-0000-000000000000', 'jsmith', 'John Smith', 'loc-1-0000-0000-0000-000000000000'), ('user-2-0000-0000-0000-000000000000', 'operator', 'Operator', 'loc-1-0000-0000-0000-000000000000'), ('user-3-0000-0000-0000-000000000000', 'akhan', 'Amira Khan', 'loc-1-0000-0000-0000-000000000000');

CREATE TABLE vw_callhandler (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT,
  PartitionObjectId TEXT, LocationObjectId TEXT, IsPrimary INTEGER DEFAULT 0,
  TemplateObjectId TEXT, VoiceName TEXT, IsTemplate INTEGER DEFAULT 0,
  Language INTEGER, Recipient_SubscriberObjectID TEXT COLLATE NOCASE,
  TenantObjectId TEXT COLLATE NOCASE, CallSearchSpaceObjectID TEXT COLLATE NOCASE, DispatchDelivery TEXT COLLATE NOCASE, EditMsg TEXT COLLATE NOCASE, EnablePrePendDigits TEXT COLLATE NOCASE, InheritSearchSpaceFromCall TEXT COLLATE NOCASE, MaxMsgLen TEXT COLLATE NOCASE, MediaSwitchObjectID TEXT COLLATE NOCASE, OneKeyDelay TEXT COLLATE NOCASE, PlayAfterMessage TEXT COLLATE NOCASE, PlayAfterMessageRecordingObjectID TEXT COLLATE NOCASE, PlayPostGreetingRecording TEXT COLLATE NOCASE, PostGreetingRecordingObjectID TEXT COLLATE NOCASE, PrePendDigits TEXT COLLATE NOCASE, ScheduleSetObjectID TEXT COLLATE NOCASE, SendPrivateMsg TEXT COLLATE NOCASE, SendSecureMsg TEXT COLLATE NOCASE, SendUrgentMsg TEXT COLLATE NOCASE, TimeZone TEXT COLLATE NOCASE, UseDefaultTimeZone TEXT COLLATE NOCASE);
INSERT INTO vw_callhandler (ObjectId, DisplayName, DTMFAccessId, PartitionObjectId, LocationObjectId, IsPrimary, Recipient_SubscriberObjectID)
VALUES ('ch-1-0000-0000-0000-000000000000', 'Opening Greeting', '', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000', 0, 'user-2-0000-0000-0000-000000000000'),
       ('ch-2-0000-0000-0000-000000000000', 'Sales', '3001', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000', 0, 'user-1-0000-0000-0000-000000000000'),
       ('ch-3-0000-0000-0000-000000000000', 'Support', '3002', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000', 0, 'user-2-0000-0000-0000-000000000000'),
       ('ch-u1-0000-0000-0000-000000000000', 'John Smith', '', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000', 1, 'user-1-0000-0000-0000-000000000000'),
       ('ch-u2-0000-0000-0000-000000000000', 'Operator', '', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000', 1, 'user-2-0000-0000-0000-000000000000'),
       ('ch-u3-0000-0000-0000-000000000000', 'Amira Khan', '', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000', 1, 'user-3-0000-0000-0000-000000000000'),
       ('ch-9-0000-0000-0000-000000000000', 'Support', '3050', 'part-2-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000', 0, 'user-2-0000-0000-0000-000000000000');

CREATE TABLE vw_distributionlist (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  DTMFAccessId TEXT, PartitionObjectId TEXT, LocationObjectId TEXT, TenantObjectId TEXT, VoiceName TEXT);
INSERT INTO vw_distributionlist (ObjectId, Alias, DisplayName, DTMFAccessId, PartitionObjectId, LocationObjectId)
VALUES ('dl-1-0000-0000-0000-000000000000', 'allvoicemailusers', 'All Voice Mail Users', '', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000'),
       ('dl-2-0000-0000-0000-000000000000', 'salesteam', 'Sales Team', '4001', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000');
CREATE TABLE vw_distributionlistmember (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DistributionListObjectId TEXT COLLATE NOCASE,
  MemberGlobalUserObjectId TEXT COLLATE NOCASE, MemberDistributionListObjectId TEXT);

CREATE TABLE vw_directoryhandler (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT,
  PartitionObjectId TEXT, LocationObjectId TEXT, TenantObjectId TEXT, Exit_TargetHandlerObjectId TEXT,
  NoInput_TargetHandlerObjectId TEXT, NoSelection_TargetHandlerObjectId TEXT, Zero_TargetHandlerObjectId TEXT, VoiceName TEXT);
INSERT INTO vw_directoryhandler (ObjectId, DisplayName, DTMFAccessId, PartitionObjectId, LocationObjectId)
VALUES ('nl-1-0000-0000-0000-000000000000', 'Company Directory', '5001', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000'), ('nl-2-0000-0000-0000-000000000000', 'Sales Directory', '5002', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000'),
  ('nl-9-0000-0000-0000-000000000000', 'Sales Directory', '5050', 'part-2-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000');
CREATE TABLE vw_interviewhandler (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT,
  PartitionObjectId TEXT, LocationObjectId TEXT, TenantObjectId TEXT, VoiceName TEXT,
  DispatchDelivery TEXT COLLATE NOCASE, SendUrgentMsg TEXT COLLATE NOCASE);
INSERT INTO vw_interviewhandler (ObjectId, DisplayName, DTMFAccessId, PartitionObjectId, LocationObjectId)
VALUES ('ih-1-0000-0000-0000-000000000000', 'Customer Survey', '6001', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000'), ('ih-2-0000-0000-0000-000000000000', 'Job Line', '6002', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000'),
  ('ih-9-0000-0000-0000-000000000000', 'Job Line', '6050', 'part-2-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000');
CREATE TABLE vw_postgreetingrecording (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, TenantObjectId TEXT);
CREATE TABLE vw_postgreetingrecordingstreamfile (ObjectId TEXT COLLATE NOCASE, PostGreetingRecordingObjectId TEXT COLLATE NOCASE,
  LanguageCode INTEGER, StreamFile TEXT, PRIMARY KEY (PostGreetingRecordingObjectId, LanguageCode));
INSERT INTO vw_postgreetingrecording (ObjectId, DisplayName) VALUES ('spgr-1-0000-0000-0000-000000000000', 'Call Recording Notice');
INSERT INTO vw_postgreetingrecordingstreamfile (ObjectId, PostGreetingRecordingObjectId, LanguageCode, StreamFile) VALUES ('spgrs-1-0000-0000-0000-00000000000', 'spgr-1-0000-0000-0000-000000000000', 1033, 'callrecordingnotice.wav');
CREATE TABLE vw_mailboxstoremap (MailDatabase TEXT,
  DisplayName TEXT COLLATE NOCASE, ObjectId TEXT COLLATE NOCASE);
INSERT INTO vw_mailboxstoremap (MailDatabase, ObjectID, DisplayName) VALUES ('UnityMbxDb1', 'mbx-1-0000-0000-0000-000000000000', 'Unity Messaging Database');

CREATE TABLE vw_mediaswitch (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT);
INSERT INTO vw_mediaswitch (ObjectId, DisplayName, LocationObjectId) VALUES ('ms-1-0000-0000-0000-000000000000', 'PhoneSystem', 'loc-1-0000-0000-0000-000000000000');
CREATE TABLE vw_subscribertemplate (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  PartitionObjectId TEXT, LocationObjectId TEXT, MediaSwitchObjectId TEXT, CosObjectId TEXT, CallHandlerObjectId TEXT, TenantObjectId TEXT);
INSERT INTO vw_subscribertemplate (ObjectId, Alias, DisplayName, PartitionObjectId, LocationObjectId, MediaSwitchObjectId, CosObjectId, CallHandlerObjectId, TenantObjectId) VALUES ('ut-1-0000-0000-0000-000000000000', 'voicemailusertemplate', 'Voice Mail User Template', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000', 'ms-1-0000-0000-0000-000000000000', 'cos-1-0000-0000-0000-000000000000', 'cht-1-0000-0000-0000-000000000000', NULL);
CREATE TABLE vw_callhandlertemplate (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, PartitionObjectId TEXT,
  LocationObjectId TEXT, MediaSwitchObjectId TEXT, RecipientSubscriberObjectId TEXT, TenantObjectId TEXT);
INSERT INTO vw_callhandlertemplate (ObjectId, DisplayName, PartitionObjectId, LocationObjectId, MediaSwitchObjectId, RecipientSubscriberObjectId, TenantObjectId) VALUES ('cht-1-0000-0000-0000-000000000000', 'System Call Handler Template', 'part-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000', 'ms-1-0000-0000-0000-000000000000', 'user-2-0000-0000-0000-000000000000', NULL);
CREATE TABLE vw_keymapaction (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, ConversationName TEXT COLLATE NOCASE, KeySequence TEXT, Action INTEGER,
  ActionTag TEXT COLLATE NOCASE, LanguageCode INTEGER,
  IsVoiced TEXT COLLATE NOCASE, KeyAssignment TEXT COLLATE NOCASE, OrderInMenu TEXT COLLATE NOCASE);
INSERT INTO vw_keymapaction (ObjectId, ConversationName, KeySequence, Action, ActionTag, LanguageCode, KeyAssignment) VALUES ('km-1-0000-0000-0000-000000000000', 'SubMenu_Alternate_Custom1', '1', 2, 'PlayNewMessages', 1033, '1');
CREATE TABLE vw_usernonsubscriber (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, FirstName TEXT, LastName TEXT,
  DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT, LocationObjectId TEXT, Undeletable INTEGER DEFAULT 0,
  readonly INTEGER DEFAULT 0);
INSERT INTO vw_usernonsubscriber (ObjectId, Alias, FirstName, LastName, DisplayName, DTMFAccessId, LocationObjectId, Undeletable) VALUES ('admin-1-0000-0000-0000-000000000000', 'helpdesk', 'Help', 'Desk', 'Help Desk', '', 'loc-1-0000-0000-0000-000000000000', 0),
  ('admin-0-0000-0000-0000-000000000000', 'administrator', '', '', 'Administrator', '', 'loc-1-0000-0000-0000-000000000000', 1);
CREATE TABLE vw_schedule (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, IsHoliday INTEGER DEFAULT 0, LocationObjectId TEXT,
  EndDate TEXT COLLATE NOCASE, Owner_LocationObjectID TEXT COLLATE NOCASE, Owner_SubscriberObjectID TEXT COLLATE NOCASE, StartDate TEXT COLLATE NOCASE, TenantObjectId TEXT COLLATE NOCASE);
INSERT INTO vw_schedule (ObjectId, DisplayName, IsHoliday, LocationObjectId) VALUES ('sched-1-0000-0000-0000-000000000000', 'Weekdays', 0, 'loc-1-0000-0000-0000-000000000000'), ('sched-2-0000-0000-0000-000000000000', 'Holidays', 1, 'loc-1-0000-0000-0000-000000000000');
CREATE TABLE vw_scheduleset (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT,
  Owner_SubscriberObjectID TEXT COLLATE NOCASE, TenantObjectId TEXT COLLATE NOCASE, Undeletable INTEGER DEFAULT 0,
  Owner_LocationObjectID TEXT COLLATE NOCASE);
INSERT INTO vw_scheduleset (ObjectId, DisplayName, LocationObjectId, Owner_LocationObjectID) VALUES ('ss-sched-1-0000-0000-0000-0000000000', 'Weekdays', 'loc-1-0000-0000-0000-000000000000', 'loc-1-0000-0000-0000-000000000000');

-- Further tables the pages and the import read
CREATE TABLE vw_alias (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, alias TEXT COLLATE NOCASE, isaddressable INTEGER DEFAULT 0, isprimary INTEGER DEFAULT 0, Object_ContactObjectId TEXT COLLATE NOCASE, Object_GlobalUserObjectID TEXT COLLATE NOCASE,
  MailName TEXT COLLATE NOCASE, SmtpAddress TEXT COLLATE NOCASE);
CREATE VIEW tbl_alias AS SELECT * FROM vw_alias;
CREATE VIEW tbl_tenantattributemapping AS SELECT * FROM vw_tenantattributemapping;
CREATE TABLE vw_alternatecontactnumber (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, MenuEntryObjectID TEXT COLLATE NOCASE, TransferNumber TEXT COLLATE NOCASE,
  DisplayName TEXT COLLATE NOCASE, TransferRings TEXT COLLATE NOCASE, TransferType TEXT COLLATE NOCASE);
CREATE TABLE vw_alternatename (ObjectId TEXT COLLATE NOCASE, FirstName TEXT COLLATE NOCASE, LastName TEXT COLLATE NOCASE, UserObjectId TEXT COLLATE NOCASE,
  GlobalUserObjectId TEXT COLLATE NOCASE);
CREATE VIEW vw_callhandlernonprimary AS SELECT * FROM vw_callhandler WHERE IsPrimary=0;
CREATE TABLE vw_configuration (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, FullName TEXT COLLATE NOCASE, setting TEXT COLLATE NOCASE, Value TEXT COLLATE NOCASE);
INSERT INTO vw_configuration (ObjectID, FullName, Value) VALUES ('cfg-1-0000-0000-0000-000000000000', 'System.Conversations.MaxGreetingLengthSeconds', '90'),
  ('cfg-2-0000-0000-0000-000000000000', 'System.Messaging.MaxMessageLengthSeconds', '600');
CREATE TABLE vw_contact (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT COLLATE NOCASE);
CREATE TABLE vw_credentialpolicy (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE);
CREATE TABLE vw_devicecustomconvsetting_base (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, device_DTMFAccessIDObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_directoryhandlerpromptstreamfile (ObjectId TEXT COLLATE NOCASE, directoryhandlerobjectid TEXT COLLATE NOCASE, LanguageCode INTEGER,
  StreamFile TEXT COLLATE NOCASE, PRIMARY KEY (DirectoryHandlerObjectId, LanguageCode));
CREATE TABLE vw_dtmfaccessid (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DTMFAccessID TEXT COLLATE NOCASE, IDIndex INTEGER, Parent_ContactObjectID TEXT COLLATE NOCASE, Parent_DistributionListObjectID TEXT COLLATE NOCASE, Parent_GlobalUserObjectID TEXT COLLATE NOCASE, Parent_HandlerObjectID TEXT COLLATE NOCASE, Parent_LocationObjectID TEXT COLLATE NOCASE, parent_subscriberobjectid TEXT COLLATE NOCASE, PartitionObjectId TEXT COLLATE NOCASE);
CREATE TABLE vw_externalservice (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE);
CREATE TABLE vw_externalserviceserver (Exch2003Server TEXT COLLATE NOCASE, ExternalServiceObjectId TEXT COLLATE NOCASE);
CREATE TABLE vw_faxserver (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, FaxServerName TEXT COLLATE NOCASE);
CREATE TABLE vw_greetingstreamfile (ObjectId TEXT COLLATE NOCASE, CallHandlerObjectId TEXT COLLATE NOCASE, GreetingType TEXT COLLATE NOCASE, LanguageCode INTEGER,
  StreamFile TEXT COLLATE NOCASE, PRIMARY KEY (CallHandlerObjectId, GreetingType, LanguageCode));
CREATE TABLE vw_greetingvideo (ObjectId TEXT COLLATE NOCASE, callhandlerobjectid TEXT COLLATE NOCASE, languagecode INTEGER,
  GreetingType TEXT COLLATE NOCASE, VideoObjectId TEXT COLLATE NOCASE, PRIMARY KEY (CallHandlerObjectId, GreetingType, LanguageCode));
CREATE TABLE vw_handler (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, ObjectType INTEGER);
CREATE TABLE vw_interviewhandlerquestion (ObjectId TEXT COLLATE NOCASE, InterviewHandlerObjectId TEXT COLLATE NOCASE, QuestionNumber INTEGER,
  IsActive TEXT COLLATE NOCASE, MaxMsgLength TEXT COLLATE NOCASE, StreamText TEXT COLLATE NOCASE, VoiceFile TEXT COLLATE NOCASE, PRIMARY KEY (InterviewHandlerObjectId, QuestionNumber));
CREATE TABLE vw_localizedtext (languagecode INTEGER, localizationkey TEXT COLLATE NOCASE, localizedname TEXT COLLATE NOCASE);
CREATE TABLE vw_localvms (ObjectID TEXT COLLATE NOCASE PRIMARY KEY);
CREATE TABLE vw_mailstoremap (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE);
CREATE TABLE vw_mediaserver (mediaserverobjectid TEXT COLLATE NOCASE);
CREATE TABLE vw_menuentry (ObjectID TEXT COLLATE NOCASE, CallHandlerObjectId TEXT COLLATE NOCASE, touchtonekey TEXT COLLATE NOCASE,
  Action INTEGER, Locked INTEGER DEFAULT 0, TargetConversation TEXT COLLATE NOCASE, TargetHandlerObjectID TEXT COLLATE NOCASE, PRIMARY KEY (CallHandlerObjectId, TouchtoneKey));
CREATE TABLE vw_messagehandler (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, SubscriberObjectId TEXT COLLATE NOCASE,
  DeliveryReceiptAction INTEGER, EmailAction INTEGER, FaxAction INTEGER, RelayAddress TEXT COLLATE NOCASE, VoicemailAction INTEGER);
CREATE TABLE vw_namesearchweight (ObjectId TEXT COLLATE NOCASE, SubscriberObjectId TEXT COLLATE NOCASE, target_DistributionListObjectid TEXT COLLATE NOCASE, target_globalUserObjectid TEXT COLLATE NOCASE,
  Weight TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationdevice (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Active INTEGER DEFAULT 0, deviceName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE, Type INTEGER);
CREATE TABLE vw_notificationdeviceconversation (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DeviceName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE,
  Active INTEGER DEFAULT 0, AfterDialDigits TEXT COLLATE NOCASE, BusyRetryInterval TEXT COLLATE NOCASE, Conversation TEXT COLLATE NOCASE, DetectTransferLoop TEXT COLLATE NOCASE, DialDelay TEXT COLLATE NOCASE, MaxBody TEXT COLLATE NOCASE, MaxSubject TEXT COLLATE NOCASE, MediaSwitchObjectID TEXT COLLATE NOCASE, PhoneNumber TEXT COLLATE NOCASE, PromptForID TEXT COLLATE NOCASE, RetriesOnBusy TEXT COLLATE NOCASE, RetriesonRNA TEXT COLLATE NOCASE, RingsToWait TEXT COLLATE NOCASE, RNARetryInterval TEXT COLLATE NOCASE, TransmitForcedAuthorizationCode TEXT COLLATE NOCASE, WaitConnect TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationdevicehtml (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DeviceName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE,
  Active INTEGER DEFAULT 0, callbackNumber TEXT COLLATE NOCASE, DisableMobileNumberFromPca TEXT COLLATE NOCASE, DisableTemplateSelectionFromPca TEXT COLLATE NOCASE, NotificationTemplateId INTEGER, SMTPAddress TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationdevicepager (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DeviceName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE,
  Active INTEGER DEFAULT 0, AfterDialDigits TEXT COLLATE NOCASE, BusyRetryInterval TEXT COLLATE NOCASE, DialDelay TEXT COLLATE NOCASE, MaxBody TEXT COLLATE NOCASE, MaxSubject TEXT COLLATE NOCASE, MediaSwitchObjectID TEXT COLLATE NOCASE, PhoneNumber TEXT COLLATE NOCASE, RetriesOnBusy TEXT COLLATE NOCASE, RetriesonRNA TEXT COLLATE NOCASE, RetriesOnSuccess TEXT COLLATE NOCASE, RingsToWait TEXT COLLATE NOCASE, RNARetryInterval TEXT COLLATE NOCASE, SendCallerID TEXT COLLATE NOCASE, SendCount TEXT COLLATE NOCASE, SuccessRetryInterval TEXT COLLATE NOCASE, TransmitForcedAuthorizationCode TEXT COLLATE NOCASE, WaitConnect TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationdevicesms (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DeviceName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE,
  SMPPProviderObjectID TEXT COLLATE NOCASE, Active INTEGER DEFAULT 0, MaxBody TEXT COLLATE NOCASE, MaxSubject TEXT COLLATE NOCASE, RecipientAddress TEXT COLLATE NOCASE, SendCallerID TEXT COLLATE NOCASE, SendCount TEXT COLLATE NOCASE, SenderAddress TEXT COLLATE NOCASE, StaticText TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationdevicesmtp (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DeviceName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE,
  Active INTEGER DEFAULT 0, FooterText TEXT COLLATE NOCASE, HeaderText TEXT COLLATE NOCASE, MaxBody TEXT COLLATE NOCASE, MaxSubject TEXT COLLATE NOCASE, PhoneNumber TEXT COLLATE NOCASE, SendCallerID TEXT COLLATE NOCASE, SendCount TEXT COLLATE NOCASE, SendPCALink TEXT COLLATE NOCASE, SMTPAddress TEXT COLLATE NOCASE, StaticText TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationmwi (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, SubscriberObjectId TEXT COLLATE NOCASE, useprimaryextension INTEGER DEFAULT 0,
  Active INTEGER DEFAULT 0, DisplayName TEXT COLLATE NOCASE, MediaSwitchObjectID TEXT COLLATE NOCASE, MwiExtension TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationrule (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, NotificationDeviceObjectId TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE,
  EventMask TEXT COLLATE NOCASE, FailRuleObjectId TEXT COLLATE NOCASE, InitialDelay TEXT COLLATE NOCASE, RepeatInterval TEXT COLLATE NOCASE, RepeatNotify TEXT COLLATE NOCASE, ScheduleSetObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationtemplate (NotificationTemplateId INTEGER, notificationtemplatename TEXT COLLATE NOCASE);
CREATE TABLE vw_personalgroup (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, NumericId INTEGER, UserObjectID TEXT COLLATE NOCASE,
  IsVoiceMailList TEXT COLLATE NOCASE, VoiceName TEXT);
CREATE TABLE vw_phonenumber (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, IsPrimaryFax INTEGER DEFAULT 0, owner_userobjectid TEXT COLLATE NOCASE, PhoneNumber TEXT COLLATE NOCASE, PhoneType INTEGER,
  AutoLogon TEXT COLLATE NOCASE, DialablePhoneNumber TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, PartitionObjectID TEXT COLLATE NOCASE, SearchablePhoneNumber TEXT COLLATE NOCASE);
CREATE TABLE vw_routinerule (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE);
CREATE TABLE vw_routingrule (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, Searchspaceobjectid TEXT COLLATE NOCASE,
  CallType TEXT COLLATE NOCASE, State INTEGER, Type INTEGER, Undeletable INTEGER DEFAULT 0);
CREATE TABLE vw_routingrulecondition (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, RoutingRuleObjectId TEXT COLLATE NOCASE,
  OperandValue TEXT COLLATE NOCASE, Operator TEXT COLLATE NOCASE, parameter TEXT COLLATE NOCASE);
CREATE TABLE vw_scheduledetail (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, scheduleobjectid TEXT COLLATE NOCASE,
  EndDate TEXT COLLATE NOCASE, EndTime TEXT COLLATE NOCASE, IsActive TEXT COLLATE NOCASE, IsActiveFriday TEXT COLLATE NOCASE, IsActiveMonday TEXT COLLATE NOCASE, IsActiveSaturday TEXT COLLATE NOCASE, IsActiveSunday TEXT COLLATE NOCASE, IsActiveThursday TEXT COLLATE NOCASE, IsActiveTuesday TEXT COLLATE NOCASE, IsActiveWednesday TEXT COLLATE NOCASE, StartDate TEXT COLLATE NOCASE, StartTime TEXT COLLATE NOCASE, Subject TEXT COLLATE NOCASE);
CREATE TABLE vw_schedulesetmembermap (ObjectId TEXT COLLATE NOCASE, exclude INTEGER DEFAULT 0, scheduleObjectId TEXT COLLATE NOCASE, schedulesetobjectid TEXT COLLATE NOCASE);
INSERT INTO vw_schedulesetmembermap (ObjectId, exclude, scheduleObjectId, schedulesetobjectid) VALUES ('ssm-1-0000-0000-0000-000000000000', 0, 'sched-1-0000-0000-0000-000000000000', 'ss-sched-1-0000-0000-0000-0000000000');
CREATE TABLE vw_searchspacemember (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, PartitionObjectId TEXT COLLATE NOCASE, searchspaceobjectid TEXT COLLATE NOCASE);
CREATE TABLE vw_smppprovider (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, TextName TEXT COLLATE NOCASE);
CREATE TABLE vw_smtpaddress (isprimary INTEGER DEFAULT 0, object_globaluserobjectid TEXT COLLATE NOCASE, smtpaddress TEXT COLLATE NOCASE);
CREATE TABLE vw_streamfile (filename TEXT COLLATE NOCASE, TimeDeleted TEXT COLLATE NOCASE);
CREATE TABLE vw_subscriber_list (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE);
CREATE TABLE vw_tenant (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, alias TEXT COLLATE NOCASE, attributeObjectId TEXT COLLATE NOCASE, attributetype INTEGER, mediaswitchobjectid TEXT COLLATE NOCASE, smtpdomain TEXT COLLATE NOCASE);
CREATE TABLE vw_tenantattributemapping (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, attributeObjectId TEXT COLLATE NOCASE, attributeType INTEGER, tenantObjectId TEXT COLLATE NOCASE);
-- This server is a tenant system: one tenant, with its partition, search space, phone system and
-- class of service mapped to it, and its user template.
INSERT INTO vw_tenant (ObjectID, alias, smtpdomain) VALUES ('tn-acme-0000-0000-0000-000000000000', 'acme', 'acme.example.local');
INSERT INTO vw_partition (ObjectId, Name, Description, LocationObjectId) VALUES ('part-acme-0000-0000-0000-000000000000', 'acme Partition', 'Partition of tenant acme', 'loc-1-0000-0000-0000-000000000000');
INSERT INTO vw_searchspace (ObjectId, Name, Description, LocationObjectId) VALUES ('ss-acme-0000-0000-0000-000000000000', 'acme Search Space', '', 'loc-1-0000-0000-0000-000000000000');
INSERT INTO vw_mediaswitch (ObjectId, DisplayName, LocationObjectId) VALUES ('ms-acme-0000-0000-0000-000000000000', 'acme Phone System', 'loc-1-0000-0000-0000-000000000000');
INSERT INTO vw_cos (ObjectId, DisplayName, LocationObjectId) VALUES ('cos-acme-0000-0000-0000-000000000000', 'acme COS', 'loc-1-0000-0000-0000-000000000000');
INSERT INTO vw_tenantattributemapping (ObjectID, attributeObjectId, attributeType, tenantObjectId) VALUES ('tam-acme-0000-0000-0000-000000000000', 'part-acme-0000-0000-0000-000000000000', 0, 'tn-acme-0000-0000-0000-000000000000'),
  ('tam-acme-1-0000-0000-0000-00000000000', 'ms-acme-0000-0000-0000-000000000000', 1, 'tn-acme-0000-0000-0000-000000000000'), ('tam-acme-2-0000-0000-0000-00000000000', 'cos-acme-0000-0000-0000-000000000000', 2, 'tn-acme-0000-0000-0000-000000000000'),
  ('tam-acme-5-0000-0000-0000-00000000000', 'ss-acme-0000-0000-0000-000000000000', 5, 'tn-acme-0000-0000-0000-000000000000');
INSERT INTO vw_subscribertemplate (ObjectId, Alias, DisplayName, PartitionObjectId, LocationObjectId, MediaSwitchObjectId, CosObjectId, CallHandlerObjectId, TenantObjectId)
SELECT 'ut-acme-0000-0000-0000-000000000000', 'acmeusertemplate', 'acme User Template', 'part-acme-0000-0000-0000-000000000000', LocationObjectId, 'ms-acme-0000-0000-0000-000000000000', 'cos-acme-0000-0000-0000-000000000000', CallHandlerObjectId, 'tn-acme-0000-0000-0000-000000000000' FROM vw_subscribertemplate;
CREATE TABLE vw_timezone (Bias INTEGER, DisplayName TEXT COLLATE NOCASE, LocalizationKey TEXT COLLATE NOCASE, TimezoneId INTEGER);
CREATE TABLE vw_usertemplate (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, COSObjectId TEXT);
INSERT INTO vw_usertemplate (ObjectId, Alias, DisplayName, COSObjectId) VALUES ('ut-0-0000-0000-0000-000000000000', 'administratortemplate', 'Administrator Template', NULL), ('ut-1-0000-0000-0000-000000000000', 'voicemailusertemplate', 'Voice Mail User Template', 'cos-1-0000-0000-0000-000000000000');
CREATE TABLE vw_video (ObjectId TEXT COLLATE NOCASE, sessionid TEXT COLLATE NOCASE, videoobjectid TEXT COLLATE NOCASE,
  Live TEXT COLLATE NOCASE, MediaServerObjectId TEXT COLLATE NOCASE, RecordedDuration TEXT COLLATE NOCASE);
INSERT INTO vw_localvms (ObjectID) VALUES ('loc-1-0000-0000-0000-000000000000');

-- Objects the stored procedures create and change
CREATE TABLE vw_callhandlerowner (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DistributionListObjectId TEXT COLLATE NOCASE, TargetHandlerObjectID TEXT COLLATE NOCASE, UserObjectID TEXT COLLATE NOCASE);
INSERT INTO vw_callhandlerowner (ObjectId, TargetHandlerObjectID, UserObjectID) VALUES ('cho-1-0000-0000-0000-000000000000', 'ch-2-0000-0000-0000-000000000000', 'user-1-0000-0000-0000-000000000000');
CREATE TABLE vw_callhandlerprimarytemplate (ObjectId TEXT COLLATE NOCASE PRIMARY KEY);
CREATE TABLE vw_credential (ObjectId TEXT COLLATE NOCASE, AltSalt TEXT COLLATE NOCASE, CantChange INTEGER DEFAULT 0, CredentialPolicyObjectId TEXT COLLATE NOCASE, CredentialType TEXT COLLATE NOCASE, CredMustChange INTEGER DEFAULT 0, DoesntExpire INTEGER DEFAULT 0, EncryptedCredentials TEXT COLLATE NOCASE, EncryptionDetail TEXT COLLATE NOCASE, EncryptionType TEXT COLLATE NOCASE, UserObjectId TEXT COLLATE NOCASE, PRIMARY KEY (UserObjectId, CredentialType));
CREATE TABLE vw_cuclegacylicenseinfo (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, LegacyNodeHostId TEXT COLLATE NOCASE, LicSubscribersMax TEXT COLLATE NOCASE, LicSubscribersUsed TEXT COLLATE NOCASE, LicUnityVoiceRecSessionsMax TEXT COLLATE NOCASE, MacAddress TEXT COLLATE NOCASE, PrimaryLocationObjectID TEXT COLLATE NOCASE, ProductType TEXT COLLATE NOCASE, ServerName TEXT COLLATE NOCASE, SpeechViewProMax TEXT COLLATE NOCASE, SpeechViewProUsed TEXT COLLATE NOCASE, SpeechViewStandardMax TEXT COLLATE NOCASE, SpeechViewStandardUsed TEXT COLLATE NOCASE, Version INTEGER);
CREATE TABLE vw_devicecustomconvsetting (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, AddressMode TEXT COLLATE NOCASE, CommandDigitTimeOut TEXT COLLATE NOCASE, confirmationconfidencethreshold TEXT COLLATE NOCASE, confirmdeletemessage TEXT COLLATE NOCASE, continuousaddmode TEXT COLLATE NOCASE, firstdigittimeout TEXT COLLATE NOCASE, interdigitdelay TEXT COLLATE NOCASE, jumptomessagesonlogin TEXT COLLATE NOCASE, messagespeed TEXT COLLATE NOCASE, messagevolume TEXT COLLATE NOCASE, nameconfirmation TEXT COLLATE NOCASE, promptspeed TEXT COLLATE NOCASE, promptvolume TEXT COLLATE NOCASE, repeatmenu TEXT COLLATE NOCASE, savemessageonhangup TEXT COLLATE NOCASE, sendmessageonhangup TEXT COLLATE NOCASE, skipforwardtime TEXT COLLATE NOCASE, skippasswordforknowndevice TEXT COLLATE NOCASE, skipreversetime TEXT COLLATE NOCASE, speechincompletetimeout TEXT COLLATE NOCASE, speechsensitivity TEXT COLLATE NOCASE, UseVUI TEXT COLLATE NOCASE);
CREATE TABLE vw_greeting (ObjectId TEXT COLLATE NOCASE, AfterGreeting_Action INTEGER, AfterGreeting_TargetConversation TEXT COLLATE NOCASE, AfterGreeting_TargetHandlerObjectID TEXT COLLATE NOCASE, CallHandlerObjectID TEXT COLLATE NOCASE, EnablePersonalVideoRecording TEXT COLLATE NOCASE, EnableTransfer TEXT COLLATE NOCASE, Expired TEXT COLLATE NOCASE, GreetingType TEXT COLLATE NOCASE, IgnoreDigits TEXT COLLATE NOCASE, PlayRecordMessagePrompt TEXT COLLATE NOCASE, PlayWhat TEXT COLLATE NOCASE, RepromptDelay TEXT COLLATE NOCASE, RePrompts TEXT COLLATE NOCASE, TimeExpires TEXT COLLATE NOCASE, PRIMARY KEY (CallHandlerObjectId, GreetingType));
CREATE TABLE vw_personalgroupmember (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, MemberDistributionListObjectID TEXT COLLATE NOCASE, MemberUserObjectID TEXT COLLATE NOCASE, PersonalGroupObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_policy (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, RoleObjectId TEXT COLLATE NOCASE, TargetHandlerObjectID TEXT COLLATE NOCASE, UserObjectId TEXT COLLATE NOCASE);
CREATE TABLE vw_smtpproxyaddress (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Object_GlobalUserObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_subscriberexternalservicemap (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, EmailAddress TEXT COLLATE NOCASE, EmailAddressUseCorp TEXT COLLATE NOCASE, EnableCalendarCapability TEXT COLLATE NOCASE, EnableMailboxSynchCapability TEXT COLLATE NOCASE, EnableMeetingCapability TEXT COLLATE NOCASE, EnableTTSOfEmailCapability TEXT COLLATE NOCASE, ExternalServiceObjectId TEXT COLLATE NOCASE, IsPrimaryMeetingService TEXT COLLATE NOCASE, LoginType TEXT COLLATE NOCASE, SubscriberObjectId TEXT COLLATE NOCASE, UserID TEXT COLLATE NOCASE, UserPassword TEXT COLLATE NOCASE, UserProfileNumber TEXT COLLATE NOCASE);
CREATE TABLE vw_transferoption (ObjectId TEXT COLLATE NOCASE, Action INTEGER, CallHandlerObjectID TEXT COLLATE NOCASE, Expired TEXT COLLATE NOCASE, Extension TEXT COLLATE NOCASE, MediaSwitchObjectID TEXT COLLATE NOCASE, PersonalCallTransfer TEXT COLLATE NOCASE, PlayTransferPrompt TEXT COLLATE NOCASE, RNAAction INTEGER, TimeExpires TEXT COLLATE NOCASE, TransferAnnounce TEXT COLLATE NOCASE, TransferConfirm TEXT COLLATE NOCASE, TransferDTDetect TEXT COLLATE NOCASE, TransferHoldingMode TEXT COLLATE NOCASE, TransferIntroduce TEXT COLLATE NOCASE, TransferOptionType TEXT COLLATE NOCASE, TransferRings TEXT COLLATE NOCASE, TransferScreening TEXT COLLATE NOCASE, TransferType TEXT COLLATE NOCASE, UsePrimaryExtension INTEGER DEFAULT 0, PRIMARY KEY (CallHandlerObjectId, TransferOptionType));
CREATE TABLE pausedoperation (Name TEXT PRIMARY KEY, PausedAt TEXT);
INSERT INTO vw_mailstoremap (ObjectID, DisplayName) VALUES ('mbx-1-0000-0000-0000-000000000000', 'Unity Messaging Database');
-- The users without a mailbox are users too.
INSERT INTO vw_user (ObjectId, Alias, DisplayName, LocationObjectId) SELECT ObjectId, Alias, DisplayName, LocationObjectId FROM vw_usernonsubscriber;
INSERT INTO vw_globaluser (ObjectId, Alias, DisplayName, LocationObjectId) SELECT ObjectId, Alias, DisplayName, LocationObjectId FROM vw_usernonsubscriber;

-- The users' mailboxes (in the mail store UnityMbxDb1) and the messages in them
CREATE TABLE vw_mailbox (MailboxObjectId TEXT COLLATE NOCASE PRIMARY KEY, MailboxID TEXT COLLATE NOCASE, UserObjectID TEXT COLLATE NOCASE,
  MailboxStoreObjectId TEXT COLLATE NOCASE, bytesize INTEGER DEFAULT 0, receive INTEGER DEFAULT 1);
INSERT INTO vw_mailbox (MailboxObjectId, MailboxID, UserObjectID, MailboxStoreObjectId)
SELECT 'mbox-' || ObjectId, 'mbox-' || ObjectId, ObjectId, 'mbx-1-0000-0000-0000-000000000000' FROM vw_subscriber;
CREATE TABLE vw_message (MessageObjectId TEXT COLLATE NOCASE PRIMARY KEY, MailboxObjectId TEXT COLLATE NOCASE);
UPDATE vw_subscriber SET SMTPAddress = Alias || '@cuctarget.example.local', MailboxStoreObjectId = 'mbx-1-0000-0000-0000-000000000000';
INSERT INTO vw_smtpaddress (isprimary, object_globaluserobjectid, smtpaddress) SELECT 1, ObjectId, SMTPAddress FROM vw_subscriber;

-- Every extension has its entry, naming its owner, and every handler its type (3 call, 5 interview, 6 directory handler).
INSERT INTO vw_dtmfaccessid (ObjectID, DTMFAccessID, IDIndex, PartitionObjectId, Parent_GlobalUserObjectID) SELECT 'dtmf-' || ObjectId, DTMFAccessId, 0, PartitionObjectId, ObjectId FROM vw_subscriber WHERE DTMFAccessId <> '';
INSERT INTO vw_dtmfaccessid (ObjectID, DTMFAccessID, IDIndex, PartitionObjectId, Parent_DistributionListObjectID) SELECT 'dtmf-' || ObjectId, DTMFAccessId, 0, PartitionObjectId, ObjectId FROM vw_distributionlist WHERE DTMFAccessId <> '';
INSERT INTO vw_dtmfaccessid (ObjectID, DTMFAccessID, IDIndex, PartitionObjectId, Parent_HandlerObjectID)
SELECT 'dtmf-' || ObjectId, DTMFAccessId, 0, PartitionObjectId, ObjectId FROM (SELECT ObjectId, DTMFAccessId, PartitionObjectId FROM vw_callhandler UNION ALL
  SELECT ObjectId, DTMFAccessId, PartitionObjectId FROM vw_interviewhandler UNION ALL SELECT ObjectId, DTMFAccessId, PartitionObjectId FROM vw_directoryhandler) WHERE DTMFAccessId <> '';
INSERT INTO vw_handler (ObjectID, ObjectType) SELECT ObjectId, 3 FROM vw_callhandler UNION ALL SELECT ObjectId, 5 FROM vw_interviewhandler UNION ALL SELECT ObjectId, 6 FROM vw_directoryhandler;
