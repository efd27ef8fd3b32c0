-- The voice-mail server's database as the Informix stand-in serves it (one SQLite file per server,
-- made by stubs/sample): tables named after the server views the program reads, with the columns
-- it reads and writes, and a few seed rows. Text compares ignore case, as the server's views do.
CREATE TABLE dblogin (name TEXT COLLATE NOCASE, password TEXT);
INSERT INTO dblogin VALUES ('administrator', 'ecsbulab');

CREATE TABLE vw_version (Version TEXT);
INSERT INTO vw_version VALUES ('14.0.1.10000-18');

CREATE TABLE vw_installedlanguage (LanguageCode INTEGER);
INSERT INTO vw_installedlanguage VALUES (1033);

CREATE TABLE vw_location (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE);
INSERT INTO vw_location VALUES ('loc-1', 'cuctarget');
CREATE TABLE vw_locationvms (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, SmtpDomain TEXT, DefaultSearchSpaceObjectId TEXT);
INSERT INTO vw_locationvms VALUES ('loc-1', 'cuctarget.example.local', 'ss-1');

CREATE TABLE vw_partition (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Name TEXT COLLATE NOCASE, Description TEXT, LocationObjectId TEXT);
INSERT INTO vw_partition VALUES ('part-1', 'cuctarget Partition', '', 'loc-1');
CREATE TABLE vw_searchspace (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Name TEXT COLLATE NOCASE, Description TEXT, LocationObjectId TEXT);
INSERT INTO vw_searchspace VALUES ('ss-1', 'cuctarget Search Space', '', 'loc-1');
CREATE TABLE vw_cos (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT);
INSERT INTO vw_cos VALUES ('cos-1', 'Voice Mail User COS', 'loc-1');
CREATE TABLE vw_role (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, RoleName TEXT COLLATE NOCASE);
INSERT INTO vw_role VALUES ('role-1', 'Greeting Administrator');

CREATE TABLE vw_subscriber (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, FirstName TEXT, LastName TEXT,
  DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT, CallHandlerObjectId TEXT, CosObjectId TEXT, PartitionObjectId TEXT,
  LocationObjectId TEXT, MediaSwitchObjectId TEXT, IsTemplate INTEGER DEFAULT 0, Undeletable INTEGER DEFAULT 0);
INSERT INTO vw_subscriber (ObjectId, Alias, FirstName, LastName, DisplayName, DTMFAccessId, CallHandlerObjectId, CosObjectId, PartitionObjectId, LocationObjectId)
VALUES ('user-1', 'jsmith', 'John', 'Smith', 'John Smith', '2001', 'ch-u1', 'cos-1', 'part-1', 'loc-1'),
       ('user-2', 'operator', 'Operator', '', 'Operator', '0', 'ch-u2', 'cos-1', 'part-1', 'loc-1'),
       ('user-3', 'akhan', 'Amira', 'Khan', 'Amira Khan', '2002', 'ch-u3', 'cos-1', 'part-1', 'loc-1');
CREATE TABLE vw_user (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT);
INSERT INTO vw_user VALUES ('user-1', 'jsmith', 'John Smith', 'loc-1'), ('user-2', 'operator', 'Operator', 'loc-1'), ('user-3', 'akhan', 'Amira Khan', 'loc-1');
CREATE TABLE vw_globaluser (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT);
INSERT INTO vw_globaluser VALUES ('user-1', 'jsmith', 'John Smith', 'loc-1'), ('user-2', 'operator', 'Operator', 'loc-1'), ('user-3', 'akhan', 'Amira Khan', 'loc-1');

CREATE TABLE vw_callhandler (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT,
  PartitionObjectId TEXT, LocationObjectId TEXT, IsPrimary INTEGER DEFAULT 0, RecipientSubscriberObjectId TEXT,
  RecipientDistributionListObjectId TEXT, TemplateObjectId TEXT, VoiceName TEXT, IsTemplate INTEGER DEFAULT 0);
INSERT INTO vw_callhandler (ObjectId, DisplayName, DTMFAccessId, PartitionObjectId, LocationObjectId, IsPrimary, RecipientSubscriberObjectId)
VALUES ('ch-1', 'Opening Greeting', '', 'part-1', 'loc-1', 0, 'user-2'),
       ('ch-2', 'Sales', '3001', 'part-1', 'loc-1', 0, 'user-1'),
       ('ch-3', 'Support', '3002', 'part-1', 'loc-1', 0, 'user-2'),
       ('ch-u1', 'John Smith', '', 'part-1', 'loc-1', 1, 'user-1'),
       ('ch-u2', 'Operator', '', 'part-1', 'loc-1', 1, 'user-2'),
       ('ch-u3', 'Amira Khan', '', 'part-1', 'loc-1', 1, 'user-3');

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
VALUES ('nl-1', 'Company Directory', '5001', 'part-1', 'loc-1'), ('nl-2', 'Sales Directory', '5002', 'part-1', 'loc-1');
CREATE TABLE vw_interviewhandler (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT,
  PartitionObjectId TEXT, LocationObjectId TEXT, TenantObjectId TEXT, VoiceName TEXT);
INSERT INTO vw_interviewhandler (ObjectId, DisplayName, DTMFAccessId, PartitionObjectId, LocationObjectId)
VALUES ('ih-1', 'Customer Survey', '6001', 'part-1', 'loc-1'), ('ih-2', 'Job Line', '6002', 'part-1', 'loc-1');
CREATE TABLE vw_postgreetingrecording (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, TenantObjectId TEXT);
CREATE TABLE vw_postgreetingrecordingstreamfile (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, PostGreetingRecordingObjectId TEXT COLLATE NOCASE,
  LanguageCode INTEGER, StreamFile TEXT);
CREATE TABLE vw_mailboxstoremap (MailDatabase TEXT);
INSERT INTO vw_mailboxstoremap VALUES ('UnityMbxDb1');

CREATE TABLE vw_mediaswitch (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT);
INSERT INTO vw_mediaswitch VALUES ('ms-1', 'PhoneSystem', 'loc-1');
CREATE TABLE vw_subscribertemplate (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  PartitionObjectId TEXT, LocationObjectId TEXT, MediaSwitchObjectId TEXT, CosObjectId TEXT, CallHandlerObjectId TEXT, TenantObjectId TEXT);
INSERT INTO vw_subscribertemplate VALUES ('ut-1', 'voicemailusertemplate', 'Voice Mail User Template', 'part-1', 'loc-1', 'ms-1', 'cos-1', 'cht-1', NULL);
CREATE TABLE vw_callhandlertemplate (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, PartitionObjectId TEXT,
  LocationObjectId TEXT, MediaSwitchObjectId TEXT, RecipientSubscriberObjectId TEXT, TenantObjectId TEXT);
INSERT INTO vw_callhandlertemplate VALUES ('cht-1', 'System Call Handler Template', 'part-1', 'loc-1', 'ms-1', 'user-2', NULL);
CREATE TABLE vw_keymapaction (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, ConversationName TEXT COLLATE NOCASE, KeySequence TEXT, Action INTEGER);
INSERT INTO vw_keymapaction VALUES ('km-1', 'SubMenu_Alternate_Custom1', '1', 2);
CREATE TABLE vw_usernonsubscriber (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, FirstName TEXT, LastName TEXT,
  DisplayName TEXT COLLATE NOCASE, DTMFAccessId TEXT, LocationObjectId TEXT, Undeletable INTEGER DEFAULT 0);
INSERT INTO vw_usernonsubscriber VALUES ('admin-1', 'helpdesk', 'Help', 'Desk', 'Help Desk', '', 'loc-1', 0),
  ('admin-0', 'administrator', '', '', 'Administrator', '', 'loc-1', 1);
CREATE TABLE vw_schedule (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, IsHoliday INTEGER DEFAULT 0, LocationObjectId TEXT);
INSERT INTO vw_schedule VALUES ('sched-1', 'Weekdays', 0, 'loc-1'), ('sched-2', 'Holidays', 1, 'loc-1');
CREATE TABLE vw_scheduleset (ObjectId TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, LocationObjectId TEXT);
INSERT INTO vw_scheduleset VALUES ('ss-sched-1', 'Weekdays', 'loc-1');
