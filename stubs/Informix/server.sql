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
INSERT INTO vw_location (ObjectId, DisplayName) VALUES ('loc-1', 'cuctarget');
CREATE TABLE vw_locationvms (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, SmtpDomain TEXT, DefaultSearchSpaceObjectId TEXT);
INSERT INTO vw_locationvms (ObjectId, SmtpDomain, DefaultSearchSpaceObjectId) VALUES ('loc-1', 'cuctarget.example.local', 'ss-1');

CREATE TABLE vw_partition (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Name TEXT COLLATE NOCASE, Description TEXT, LocationObjectId TEXT);
INSERT INTO vw_partition (ObjectId, Name, Description, LocationObjectId) VALUES ('part-1', 'cuctarget Partition', '', 'loc-1'),
  ('part-2', 'Restored Partition', 'objects restored from older backups', 'loc-1');
CREATE TABLE vw_searchspace (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Name TEXT COLLATE NOCASE, Description TEXT, LocationObjectId TEXT);
INSERT INTO vw_searchspace (ObjectId, Name, Description, LocationObjectId) VALUES ('ss-1', 'cuctarget Search Space', '', 'loc-1');
CREATE TABLE vw_cos (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT);
INSERT INTO vw_cos (ObjectId, DisplayName, LocationObjectId) VALUES ('cos-1', 'Voice Mail User COS', 'loc-1');
CREATE TABLE vw_role (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, RoleName TEXT COLLATE NOCASE);
INSERT INTO vw_role (ObjectId, RoleName) VALUES ('role-1', 'Greeting Administrator');

CREATE TABLE vw_subscriber (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, FirstName TEXT, LastName TEXT,
  DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT, CallHandlerObjectId TEXT, CosObjectId TEXT, PartitionObjectId TEXT,
  LocationObjectId TEXT, MediaSwitchObjectId TEXT, IsTemplate INTEGER DEFAULT 0, Undeletable INTEGER DEFAULT 0,
  DistributionListObjectId TEXT COLLATE NOCASE, MailboxID TEXT COLLATE NOCASE, MailboxStoreObjectId TEXT COLLATE NOCASE, maildatabase TEXT COLLATE NOCASE, MemberGlobalUserObjectID TEXT COLLATE NOCASE, smtpaddress TEXT COLLATE NOCASE, UserObjectID TEXT COLLATE NOCASE);
INSERT INTO vw_subscriber (ObjectId, Alias, FirstName, LastName, DisplayName, DTMFAccessId, CallHandlerObjectId, CosObjectId, PartitionObjectId, LocationObjectId)
VALUES ('user-1', 'jsmith', 'John', 'Smith', 'John Smith', '2001', 'ch-u1', 'cos-1', 'part-1', 'loc-1'),
       ('user-2', 'operator', 'Operator', '', 'Operator', '0', 'ch-u2', 'cos-1', 'part-1', 'loc-1'),
       ('user-3', 'akhan', 'Amira', 'Khan', 'Amira Khan', '2002', 'ch-u3', 'cos-1', 'part-1', 'loc-1');
CREATE TABLE vw_user (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT,
  DTMFAccessId TEXT COLLATE NOCASE);
INSERT INTO vw_user (ObjectId, Alias, DisplayName, LocationObjectId) VALUES ('user-1', 'jsmith', 'John Smith', 'loc-1'), ('user-2', 'operator', 'Operator', 'loc-1'), ('user-3', 'akhan', 'Amira Khan', 'loc-1');
CREATE TABLE vw_globaluser (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT,
  DTMFAccessID TEXT COLLATE NOCASE, IsTemplate INTEGER DEFAULT 0);
INSERT INTO vw_globaluser (ObjectId, Alias, DisplayName, LocationObjectId) VALUES ('user-1', 'jsmith', 'John Smith', 'loc-1'), ('user-2', 'operator', 'Operator', 'loc-1'), ('user-3', 'akhan', 'Amira Khan', 'loc-1');

CREATE TABLE vw_callhandler (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT,
  PartitionObjectId TEXT, LocationObjectId TEXT, IsPrimary INTEGER DEFAULT 0, RecipientSubscriberObjectId TEXT,
  RecipientDistributionListObjectId TEXT, TemplateObjectId TEXT, VoiceName TEXT, IsTemplate INTEGER DEFAULT 0,
  Language INTEGER, Recipient_SubscriberObjectID TEXT COLLATE NOCASE);
INSERT INTO vw_callhandler (ObjectId, DisplayName, DTMFAccessId, PartitionObjectId, LocationObjectId, IsPrimary, RecipientSubscriberObjectId)
VALUES ('ch-1', 'Opening Greeting', '', 'part-1', 'loc-1', 0, 'user-2'),
       ('ch-2', 'Sales', '3001', 'part-1', 'loc-1', 0, 'user-1'),
       ('ch-3', 'Support', '3002', 'part-1', 'loc-1', 0, 'user-2'),
       ('ch-u1', 'John Smith', '', 'part-1', 'loc-1', 1, 'user-1'),
       ('ch-u2', 'Operator', '', 'part-1', 'loc-1', 1, 'user-2'),
       ('ch-u3', 'Amira Khan', '', 'part-1', 'loc-1', 1, 'user-3'),
       ('ch-9', 'Support', '3050', 'part-2', 'loc-1', 0, 'user-2');

CREATE TABLE vw_distributionlist (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  DTMFAccessId TEXT, PartitionObjectId TEXT, LocationObjectId TEXT, TenantObjectId TEXT, VoiceName TEXT);
INSERT INTO vw_distributionlist (ObjectId, Alias, DisplayName, PartitionObjectId, LocationObjectId)
VALUES ('dl-1', 'allvoicemailusers', 'All Voice Mail Users', 'part-1', 'loc-1'),
       ('dl-2', 'salesteam', 'Sales Team', 'part-1', 'loc-1');
CREATE TABLE vw_distributionlistmember (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DistributionListObjectId TEXT COLLATE NOCASE,
  MemberGlobalUserObjectId TEXT COLLATE NOCASE, MemberDistributionListObjectId TEXT);

CREATE TABLE vw_directoryhandler (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT,
  PartitionObjectId TEXT, LocationObjectId TEXT, TenantObjectId TEXT, Exit_TargetHandlerObjectId TEXT,
  NoInput_TargetHandlerObjectId TEXT, NoSelection_TargetHandlerObjectId TEXT, Zero_TargetHandlerObjectId TEXT, VoiceName TEXT);
INSERT INTO vw_directoryhandler (ObjectId, DisplayName, DTMFAccessId, PartitionObjectId, LocationObjectId)
VALUES ('nl-1', 'Company Directory', '5001', 'part-1', 'loc-1'), ('nl-2', 'Sales Directory', '5002', 'part-1', 'loc-1'),
  ('nl-9', 'Sales Directory', '5050', 'part-2', 'loc-1');
CREATE TABLE vw_interviewhandler (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT,
  PartitionObjectId TEXT, LocationObjectId TEXT, TenantObjectId TEXT, VoiceName TEXT);
INSERT INTO vw_interviewhandler (ObjectId, DisplayName, DTMFAccessId, PartitionObjectId, LocationObjectId)
VALUES ('ih-1', 'Customer Survey', '6001', 'part-1', 'loc-1'), ('ih-2', 'Job Line', '6002', 'part-1', 'loc-1'),
  ('ih-9', 'Job Line', '6050', 'part-2', 'loc-1');
CREATE TABLE vw_postgreetingrecording (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, TenantObjectId TEXT);
CREATE TABLE vw_postgreetingrecordingstreamfile (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, PostGreetingRecordingObjectId TEXT COLLATE NOCASE,
  LanguageCode INTEGER, StreamFile TEXT);
CREATE TABLE vw_mailboxstoremap (MailDatabase TEXT,
  DisplayName TEXT COLLATE NOCASE, ObjectId TEXT COLLATE NOCASE);
INSERT INTO vw_mailboxstoremap (MailDatabase) VALUES ('UnityMbxDb1');

CREATE TABLE vw_mediaswitch (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT);
INSERT INTO vw_mediaswitch (ObjectId, DisplayName, LocationObjectId) VALUES ('ms-1', 'PhoneSystem', 'loc-1');
CREATE TABLE vw_subscribertemplate (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  PartitionObjectId TEXT, LocationObjectId TEXT, MediaSwitchObjectId TEXT, CosObjectId TEXT, CallHandlerObjectId TEXT, TenantObjectId TEXT);
INSERT INTO vw_subscribertemplate (ObjectId, Alias, DisplayName, PartitionObjectId, LocationObjectId, MediaSwitchObjectId, CosObjectId, CallHandlerObjectId, TenantObjectId) VALUES ('ut-1', 'voicemailusertemplate', 'Voice Mail User Template', 'part-1', 'loc-1', 'ms-1', 'cos-1', 'cht-1', NULL);
CREATE TABLE vw_callhandlertemplate (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, PartitionObjectId TEXT,
  LocationObjectId TEXT, MediaSwitchObjectId TEXT, RecipientSubscriberObjectId TEXT, TenantObjectId TEXT);
INSERT INTO vw_callhandlertemplate (ObjectId, DisplayName, PartitionObjectId, LocationObjectId, MediaSwitchObjectId, RecipientSubscriberObjectId, TenantObjectId) VALUES ('cht-1', 'System Call Handler Template', 'part-1', 'loc-1', 'ms-1', 'user-2', NULL);
CREATE TABLE vw_keymapaction (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, ConversationName TEXT COLLATE NOCASE, KeySequence TEXT, Action INTEGER,
  ActionTag TEXT COLLATE NOCASE, LanguageCode INTEGER);
INSERT INTO vw_keymapaction (ObjectId, ConversationName, KeySequence, Action) VALUES ('km-1', 'SubMenu_Alternate_Custom1', '1', 2);
CREATE TABLE vw_usernonsubscriber (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, FirstName TEXT, LastName TEXT,
  DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT, LocationObjectId TEXT, Undeletable INTEGER DEFAULT 0,
  readonly INTEGER DEFAULT 0);
INSERT INTO vw_usernonsubscriber (ObjectId, Alias, FirstName, LastName, DisplayName, DTMFAccessId, LocationObjectId, Undeletable) VALUES ('admin-1', 'helpdesk', 'Help', 'Desk', 'Help Desk', '', 'loc-1', 0),
  ('admin-0', 'administrator', '', '', 'Administrator', '', 'loc-1', 1);
CREATE TABLE vw_schedule (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, IsHoliday INTEGER DEFAULT 0, LocationObjectId TEXT);
INSERT INTO vw_schedule (ObjectId, DisplayName, IsHoliday, LocationObjectId) VALUES ('sched-1', 'Weekdays', 0, 'loc-1'), ('sched-2', 'Holidays', 1, 'loc-1');
CREATE TABLE vw_scheduleset (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT,
  Owner_SubscriberObjectID TEXT COLLATE NOCASE, TenantObjectId TEXT COLLATE NOCASE, Undeletable INTEGER DEFAULT 0);
INSERT INTO vw_scheduleset (ObjectId, DisplayName, LocationObjectId) VALUES ('ss-sched-1', 'Weekdays', 'loc-1');

-- Further tables the pages and the import read
CREATE TABLE vw_alias (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, alias TEXT COLLATE NOCASE, isaddressable INTEGER DEFAULT 0, isprimary INTEGER DEFAULT 0, Object_ContactObjectId TEXT COLLATE NOCASE, Object_GlobalUserObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_alternatecontactnumber (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, MenuEntryObjectID TEXT COLLATE NOCASE, TransferNumber TEXT COLLATE NOCASE);
CREATE TABLE vw_alternatename (FirstName TEXT COLLATE NOCASE, LastName TEXT COLLATE NOCASE, UserObjectId TEXT COLLATE NOCASE);
CREATE TABLE vw_callhandlernonprimary (ObjectID TEXT COLLATE NOCASE PRIMARY KEY);
CREATE TABLE vw_configuration (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, FullName TEXT COLLATE NOCASE, setting TEXT COLLATE NOCASE, Value TEXT COLLATE NOCASE);
CREATE TABLE vw_contact (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT COLLATE NOCASE);
CREATE TABLE vw_credentialpolicy (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE);
CREATE TABLE vw_devicecustomconvsetting_base (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, device_DTMFAccessIDObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_directoryhandlerpromptstreamfile (directoryhandlerobjectid TEXT COLLATE NOCASE, LanguageCode INTEGER);
CREATE TABLE vw_dtmfaccessid (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DTMFAccessID TEXT COLLATE NOCASE, IDIndex INTEGER, Parent_ContactObjectID TEXT COLLATE NOCASE, Parent_DistributionListObjectID TEXT COLLATE NOCASE, Parent_GlobalUserObjectID TEXT COLLATE NOCASE, Parent_HandlerObjectID TEXT COLLATE NOCASE, parent_subscriberobjectid TEXT COLLATE NOCASE, PartitionObjectId TEXT COLLATE NOCASE);
CREATE TABLE vw_externalservice (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE);
CREATE TABLE vw_externalserviceserver (Exch2003Server TEXT COLLATE NOCASE, ExternalServiceObjectId TEXT COLLATE NOCASE);
CREATE TABLE vw_faxserver (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, FaxServerName TEXT COLLATE NOCASE);
CREATE TABLE vw_greetingstreamfile (CallHandlerObjectId TEXT COLLATE NOCASE, GreetingType TEXT COLLATE NOCASE, LanguageCode INTEGER);
CREATE TABLE vw_greetingvideo (callhandlerobjectid TEXT COLLATE NOCASE, languagecode INTEGER);
CREATE TABLE vw_handler (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, ObjectType INTEGER);
CREATE TABLE vw_interviewhandlerquestion (InterviewHandlerObjectId TEXT COLLATE NOCASE, QuestionNumber INTEGER);
CREATE TABLE vw_localizedtext (languagecode INTEGER, localizationkey TEXT COLLATE NOCASE, localizedname TEXT COLLATE NOCASE);
CREATE TABLE vw_localvms (ObjectID TEXT COLLATE NOCASE PRIMARY KEY);
CREATE TABLE vw_mailstoremap (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE);
CREATE TABLE vw_mediaserver (mediaserverobjectid TEXT COLLATE NOCASE);
CREATE TABLE vw_menuentry (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, CallHandlerObjectId TEXT COLLATE NOCASE, touchtonekey TEXT COLLATE NOCASE);
CREATE TABLE vw_messagehandler (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, SubscriberObjectId TEXT COLLATE NOCASE);
CREATE TABLE vw_namesearchweight (SubscriberObjectId TEXT COLLATE NOCASE, target_DistributionListObjectid TEXT COLLATE NOCASE, target_globalUserObjectid TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationdevice (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Active INTEGER DEFAULT 0, deviceName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE, Type INTEGER);
CREATE TABLE vw_notificationdeviceconversation (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DeviceName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationdevicehtml (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DeviceName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationdevicepager (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DeviceName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationdevicesms (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DeviceName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationdevicesmtp (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DeviceName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationmwi (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, SubscriberObjectId TEXT COLLATE NOCASE, useprimaryextension INTEGER DEFAULT 0);
CREATE TABLE vw_notificationrule (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, NotificationDeviceObjectId TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_notificationtemplate (NotificationTemplateId INTEGER, notificationtemplatename TEXT COLLATE NOCASE);
CREATE TABLE vw_personalgroup (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, NumericId INTEGER, UserObjectID TEXT COLLATE NOCASE);
CREATE TABLE vw_phonenumber (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, IsPrimaryFax INTEGER DEFAULT 0, owner_userobjectid TEXT COLLATE NOCASE, PhoneNumber TEXT COLLATE NOCASE, PhoneType INTEGER);
CREATE TABLE vw_routinerule (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE);
CREATE TABLE vw_routingrule (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, Searchspaceobjectid TEXT COLLATE NOCASE);
CREATE TABLE vw_routingrulecondition (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, RoutingRuleObjectId TEXT COLLATE NOCASE);
CREATE TABLE vw_scheduledetail (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, scheduleobjectid TEXT COLLATE NOCASE);
CREATE TABLE vw_schedulesetmembermap (exclude INTEGER DEFAULT 0, scheduleObjectId TEXT COLLATE NOCASE, schedulesetobjectid TEXT COLLATE NOCASE);
CREATE TABLE vw_searchspacemember (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, PartitionObjectId TEXT COLLATE NOCASE, searchspaceobjectid TEXT COLLATE NOCASE);
CREATE TABLE vw_smppprovider (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, TextName TEXT COLLATE NOCASE);
CREATE TABLE vw_smtpaddress (isprimary INTEGER DEFAULT 0, object_globaluserobjectid TEXT COLLATE NOCASE, smtpaddress TEXT COLLATE NOCASE);
CREATE TABLE vw_streamfile (filename TEXT COLLATE NOCASE, TimeDeleted TEXT COLLATE NOCASE);
CREATE TABLE vw_subscriber_list (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE);
CREATE TABLE vw_tenant (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, alias TEXT COLLATE NOCASE, attributeObjectId TEXT COLLATE NOCASE, attributetype INTEGER, mediaswitchobjectid TEXT COLLATE NOCASE, smtpdomain TEXT COLLATE NOCASE);
CREATE TABLE vw_tenantattributemapping (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, attributeObjectId TEXT COLLATE NOCASE, attributeType INTEGER, tenantObjectId TEXT COLLATE NOCASE);
CREATE TABLE vw_timezone (Bias INTEGER, DisplayName TEXT COLLATE NOCASE, LocalizationKey TEXT COLLATE NOCASE, TimezoneId INTEGER);
CREATE TABLE vw_usertemplate (Alias TEXT COLLATE NOCASE);
CREATE TABLE vw_video (sessionid TEXT COLLATE NOCASE, videoobjectid TEXT COLLATE NOCASE);
INSERT INTO vw_localvms (ObjectID) VALUES ('loc-1');
