-- Stands in for the output of the backup tool that makes the directory backups this program
-- imports: a few rows of each kind in the tables of BackupSchema.sql. stubs/sample turns them into
-- backup.mdb (a SQLite file, see stubs/OleDb).
INSERT INTO VersionInfo (UnityVersionMajor, UnityVersionMinor, UnityVersionBuild, UnityVersionRev, UnityVersionbCUC, BackupType, UnityServerName, BackedupServerName, BackupStartTime, UserName, DomainName) VALUES (14, 0, 10000, 1, 1, 0, 'cuctarget', 'cuctarget', '2026-11-30 22:15:00', 'backupadmin', 'example.local');
INSERT INTO MDBVersion (Version) VALUES (60);
INSERT INTO CUC_Partition (ObjectID, Name) VALUES ('b-part-1-0000-0000-0000-000000000000', 'cuctarget Partition'), ('b-part-2-0000-0000-0000-000000000000', 'Old Partition');
INSERT INTO COS (ObjectID, DisplayName) VALUES ('b-cos-1-0000-0000-0000-000000000000', 'Voice Mail User COS');
INSERT INTO Subscribers (ObjectID, Alias, FirstName, LastName, DisplayName, DTMFAccessID, CallHandlerObjectID, COSObjectID, PartitionObjectID)
VALUES ('user-1-0000-0000-0000-000000000000', 'jsmith', 'John', 'Smith', 'John Smith', '2001', 'ch-u1-0000-0000-0000-000000000000', 'b-cos-1-0000-0000-0000-000000000000', 'b-part-1-0000-0000-0000-000000000000'),
       ('user-3-0000-0000-0000-000000000000', 'akhan', 'Amira', 'Khan', 'Amira Khan', '2002', 'ch-u3-0000-0000-0000-000000000000', 'b-cos-1-0000-0000-0000-000000000000', 'b-part-1-0000-0000-0000-000000000000'),
       ('user-4-0000-0000-0000-000000000000', 'mlopez', 'Maria', 'Lopez', 'Maria Lopez', '2003', 'ch-u4-0000-0000-0000-000000000000', 'b-cos-1-0000-0000-0000-000000000000', 'b-part-1-0000-0000-0000-000000000000'),
       ('user-5-0000-0000-0000-000000000000', 'rdiaz', 'Rosa', 'Diaz', 'Rosa Diaz', '0', 'ch-u5-0000-0000-0000-000000000000', 'b-cos-1-0000-0000-0000-000000000000', 'b-part-1-0000-0000-0000-000000000000');
INSERT INTO CallHandlers (ObjectID, TextName, DisplayName, DTMFAccessID, PartitionObjectID, IsPrimary, RecipientObjectID)
VALUES ('ch-2-0000-0000-0000-000000000000', 'Sales', 'Sales', '3001', 'b-part-1-0000-0000-0000-000000000000', 0, 'user-1-0000-0000-0000-000000000000'),
       ('ch-1-0000-0000-0000-000000000000', 'Opening Greeting', 'Opening Greeting', '', 'b-part-1-0000-0000-0000-000000000000', 0, 'user-3-0000-0000-0000-000000000000'),
       ('ch-4-0000-0000-0000-000000000000', 'Billing', 'Billing', '3003', 'b-part-1-0000-0000-0000-000000000000', 0, 'user-4-0000-0000-0000-000000000000'),
       ('ch-5-0000-0000-0000-000000000000', 'Reception', 'Reception', '3050', 'b-part-2-0000-0000-0000-000000000000', 0, 'user-3-0000-0000-0000-000000000000'),
       ('ch-3-0000-0000-0000-000000000000', 'Support', 'Support', '3002', 'b-part-2-0000-0000-0000-000000000000', 0, 'user-1-0000-0000-0000-000000000000'),
       ('ch-u1-0000-0000-0000-000000000000', 'John Smith', 'John Smith', '', 'b-part-1-0000-0000-0000-000000000000', 1, 'user-1-0000-0000-0000-000000000000'),
       ('ch-u3-0000-0000-0000-000000000000', 'Amira Khan', 'Amira Khan', '', 'b-part-1-0000-0000-0000-000000000000', 1, 'user-3-0000-0000-0000-000000000000'),
       ('ch-u4-0000-0000-0000-000000000000', 'Maria Lopez', 'Maria Lopez', '', 'b-part-1-0000-0000-0000-000000000000', 1, 'user-4-0000-0000-0000-000000000000'),
       ('ch-u5-0000-0000-0000-000000000000', 'Rosa Diaz', 'Rosa Diaz', '', 'b-part-1-0000-0000-0000-000000000000', 1, 'user-5-0000-0000-0000-000000000000');
INSERT INTO PublicDistributionLists (ObjectID, Alias, DisplayName, DTMFAccessID, PartitionObjectID)
VALUES ('dl-2-0000-0000-0000-000000000000', 'salesteam', 'Sales Team', '4001', 'b-part-1-0000-0000-0000-000000000000'),
       ('dl-1-0000-0000-0000-000000000000', 'allvoicemailusers', 'All Voice Mail Users', '', 'b-part-1-0000-0000-0000-000000000000'),
       ('dl-3-0000-0000-0000-000000000000', 'supportteam', 'Support Team', '4002', 'b-part-1-0000-0000-0000-000000000000');
INSERT INTO PublicDistributionListMembers (DLObjectID, SubscriberObjectID) VALUES ('dl-2-0000-0000-0000-000000000000', 'user-1-0000-0000-0000-000000000000'), ('dl-2-0000-0000-0000-000000000000', 'user-3-0000-0000-0000-000000000000'), ('dl-1-0000-0000-0000-000000000000', 'user-3-0000-0000-0000-000000000000'),
       ('dl-3-0000-0000-0000-000000000000', 'user-1-0000-0000-0000-000000000000'), ('dl-3-0000-0000-0000-000000000000', 'user-4-0000-0000-0000-000000000000');
INSERT INTO NameLookupHandlers (ObjectID, Alias, DisplayName, DTMFAccessID, PartitionObjectID, ExitObjectID, ZeroObjectID)
VALUES ('nl-1-0000-0000-0000-000000000000', 'companydirectory', 'Company Directory', '5001', 'b-part-1-0000-0000-0000-000000000000', 'ch-1-0000-0000-0000-000000000000', 'ch-2-0000-0000-0000-000000000000'),
       ('nl-2-0000-0000-0000-000000000000', 'salesdirectory', 'Sales Directory', '5002', 'b-part-2-0000-0000-0000-000000000000', 'ch-2-0000-0000-0000-000000000000', '');
INSERT INTO Interviewers (ObjectID, Alias, DisplayName, DTMFAccessID, PartitionObjectID, RecipientObjectID)
VALUES ('ih-1-0000-0000-0000-000000000000', 'survey', 'Customer Survey', '6001', 'b-part-1-0000-0000-0000-000000000000', 'user-1-0000-0000-0000-000000000000'),
       ('ih-2-0000-0000-0000-000000000000', 'jobline', 'Job Line', '6002', 'b-part-2-0000-0000-0000-000000000000', 'user-3-0000-0000-0000-000000000000');
INSERT INTO CUC_PostGreetingRecording (ObjectID, DisplayName) VALUES ('pgr-1-0000-0000-0000-000000000000', 'Call Recording Notice'), ('pgr-2-0000-0000-0000-000000000000', 'Holiday Notice');
INSERT INTO Schedules (ObjectID, DisplayName) VALUES ('sched-1-0000-0000-0000-000000000000', 'Weekdays'), ('b-sched-2-0000-0000-0000-00000000000', 'Weekends');
-- The schedule sets above, each with its one member schedule and that schedule's hours
INSERT INTO CUC_Schedules (ObjectID, DisplayName) VALUES ('b-sd-1-0000-0000-0000-000000000000', 'Weekdays'), ('b-sd-2-0000-0000-0000-000000000000', 'Weekends');
INSERT INTO CUC_ScheduleSetMemberMap (Exclude, ScheduleObjectId, ScheduleSetObjectId) VALUES (0, 'b-sd-1-0000-0000-0000-000000000000', 'sched-1-0000-0000-0000-000000000000'), (0, 'b-sd-2-0000-0000-0000-000000000000', 'b-sched-2-0000-0000-0000-00000000000');
INSERT INTO CUC_ScheduleDetail (ScheduleObjectID, Subject, StartTime, EndTime, IsActiveMonday, IsActiveTuesday, IsActiveWednesday, IsActiveThursday, IsActiveFriday, IsActiveSaturday, IsActiveSunday)
VALUES ('b-sd-1-0000-0000-0000-000000000000', 'Office hours', 480, 1020, 1, 1, 1, 1, 1, 0, 0), ('b-sd-1-0000-0000-0000-000000000000', 'Office hours', 540, 720, 0, 0, 0, 0, 0, 1, 0), ('b-sd-2-0000-0000-0000-000000000000', 'Weekend desk', 600, 840, 0, 0, 0, 0, 0, 1, 1);
INSERT INTO CUC_RoutingRules (ObjectID, DisplayName, Undeletable, RuleIndex, State, Type)
VALUES ('rr-0-0000-0000-0000-000000000000', 'Attempt Sign-In', 1, 0, 0, 2), ('rr-1-0000-0000-0000-000000000000', 'After Hours', 0, 1, 0, 1), ('rr-2-0000-0000-0000-000000000000', 'Sales Line', 0, 2, 0, 1);
INSERT INTO CUC_AdminUsers (ObjectID, Alias, FirstName, LastName, DisplayName, LocationObjectID)
VALUES ('admin-1-0000-0000-0000-000000000000', 'helpdesk', 'Help', 'Desk', 'Help Desk', 'loc-1-0000-0000-0000-000000000000'), ('b-admin-2-0000-0000-0000-00000000000', 'auditor', 'Audit', 'Or', 'Auditor', 'loc-1-0000-0000-0000-000000000000');
INSERT INTO CUC_KeyMapAction (ObjectID, ConversationName, KeySequence, Action, ActionTag, IsVoiced, KeyAssignment, OrderInMenu)
VALUES ('km-1-0000-0000-0000-000000000000', 'SubMenu_Alternate_Custom1', '1', 2, 'PlayNewMessages', 1, '3', 1);
INSERT INTO cuc_Configuration (ObjectID, FullName, ValueString, Type) VALUES ('cfg-1-0000-0000-0000-000000000000', 'System.Conversations.MaxGreetingLengthSeconds', '300', 3),
  ('cfg-2-0000-0000-0000-000000000000', 'System.Messaging.MaxMessageLengthSeconds', '600', 3);
INSERT INTO Switches (ObjectID, DisplayName, SwitchID) VALUES ('ms-1-0000-0000-0000-000000000000', 'PhoneSystem', 0);
INSERT INTO DTMFAccessID (ObjectID, ParentObjectID, DTMFAccessID, PartitionObjectID)
VALUES ('dtmf-1-0000-0000-0000-000000000000', 'user-1-0000-0000-0000-000000000000', '2001', 'b-part-1-0000-0000-0000-000000000000'), ('dtmf-2-0000-0000-0000-000000000000', 'user-3-0000-0000-0000-000000000000', '2002', 'b-part-2-0000-0000-0000-000000000000'), ('dtmf-3-0000-0000-0000-000000000000', 'ch-2-0000-0000-0000-000000000000', '3001', 'b-part-1-0000-0000-0000-000000000000'),
       ('dtmf-4-0000-0000-0000-000000000000', 'dl-2-0000-0000-0000-000000000000', '4001', 'b-part-1-0000-0000-0000-000000000000'), ('dtmf-5-0000-0000-0000-000000000000', 'nl-1-0000-0000-0000-000000000000', '5001', 'b-part-1-0000-0000-0000-000000000000'), ('dtmf-6-0000-0000-0000-000000000000', 'ih-1-0000-0000-0000-000000000000', '6001', 'b-part-1-0000-0000-0000-000000000000'),
       ('dtmf-7-0000-0000-0000-000000000000', 'user-4-0000-0000-0000-000000000000', '2003', 'b-part-1-0000-0000-0000-000000000000'), ('dtmf-8-0000-0000-0000-000000000000', 'ch-4-0000-0000-0000-000000000000', '3003', 'b-part-1-0000-0000-0000-000000000000'), ('dtmf-9-0000-0000-0000-000000000000', 'dl-3-0000-0000-0000-000000000000', '4002', 'b-part-1-0000-0000-0000-000000000000'),
       ('dtmf-10-0000-0000-0000-00000000000', 'user-5-0000-0000-0000-000000000000', '0', 'b-part-1-0000-0000-0000-000000000000'), ('dtmf-11-0000-0000-0000-00000000000', 'ch-5-0000-0000-0000-000000000000', '3050', 'b-part-2-0000-0000-0000-000000000000');
INSERT INTO CUC_SearchSpace (ObjectID, Name) VALUES ('b-ss-1-0000-0000-0000-000000000000', 'cuctarget Search Space');
INSERT INTO CUC_Mailstores (ObjectID, DisplayName) VALUES ('b-ms-1-0000-0000-0000-000000000000', 'Unity Messaging Database');
-- Settings of the sample objects
UPDATE Subscribers SET Language=1033, TimeZoneId=0, ExitAction=1, ExitObjectIDType=3, ExitObjectID='ch-1-0000-0000-0000-000000000000', AddressMode=0, Speed=100, Volume=50, PromptSpeed=100, PromptVolume=50,
  ListInDirectory=1, GreetByName=1, MediaSwitchObjectID='ms-1-0000-0000-0000-000000000000', MailstoreObjectId='b-ms-1-0000-0000-0000-000000000000';
UPDATE CallHandlers SET Language=1033, RecipientObjectIdType=1, AfterMessageAction=1, MaxMsgLen=300, EditMsg=1, IsTemplate=0,
  MediaSwitchObjectID='ms-1-0000-0000-0000-000000000000', UseDefaultTimeZone=1;
UPDATE Interviewers SET Language=1033, RecipientObjectIdType=1, AfterMessageAction=1, MaxMsgLength=30;
INSERT INTO InterviewQuestions (ParentObjectID, Alias, StreamText) VALUES ('ih-1-0000-0000-0000-000000000000', '1', 'How did we do?'), ('ih-1-0000-0000-0000-000000000000', '2', 'Anything else?');
INSERT INTO MessagingRules (ParentObjectid, Alias, Action, PlayWhat, TimeExpires) VALUES ('ch-2-0000-0000-0000-000000000000', 'Standard', 4, 1, NULL);
