-- A directory backup of one tenant ("globex") of a tenant system, in the tables of
-- BackupSchema.sql: its tenant row, partition and two users with their primary handlers.
-- stubs/sample turns it into tenant.mdb.
INSERT INTO VersionInfo (UnityVersionMajor, UnityVersionMinor, UnityVersionBuild, UnityVersionRev, UnityVersionbCUC, BackupType, UnityServerName, BackedupServerName, BackupStartTime, UserName, DomainName) VALUES (14, 0, 10000, 1, 1, 0, 'cuchosted', 'cuchosted', '2026-12-01 08:00:00', 'backupadmin', 'example.local');
INSERT INTO MDBVersion (Version) VALUES (60);
INSERT INTO Tenant (ObjectID, Alias, TenantSmtpDomain) VALUES ('tn-1-0000-0000-0000-000000000000', 'globex', 'globex.example.local');
INSERT INTO CUC_Partition (ObjectID, Name) VALUES ('t-part-1-0000-0000-0000-000000000000', 'globex Partition');
INSERT INTO COS (ObjectID, DisplayName) VALUES ('t-cos-1-0000-0000-0000-000000000000', 'Voice Mail User COS');
INSERT INTO Switches (ObjectID, DisplayName, SwitchID) VALUES ('t-ms-1-0000-0000-0000-000000000000', 'PhoneSystem', 0);
INSERT INTO CUC_Mailstores (ObjectID, DisplayName) VALUES ('t-mbx-1-0000-0000-0000-000000000000', 'Unity Messaging Database');
INSERT INTO Subscribers (ObjectID, Alias, FirstName, LastName, DisplayName, DTMFAccessID, CallHandlerObjectID, COSObjectID, PartitionObjectID)
VALUES ('t-user-1-0000-0000-0000-000000000000', 'gmorgan', 'Grace', 'Morgan', 'Grace Morgan', '7001', 't-ch-u1-0000-0000-0000-000000000000', 't-cos-1-0000-0000-0000-000000000000', 't-part-1-0000-0000-0000-000000000000'),
       ('t-user-2-0000-0000-0000-000000000000', 'hlee', 'Hank', 'Lee', 'Hank Lee', '7002', 't-ch-u2-0000-0000-0000-000000000000', 't-cos-1-0000-0000-0000-000000000000', 't-part-1-0000-0000-0000-000000000000');
INSERT INTO CallHandlers (ObjectID, TextName, DisplayName, DTMFAccessID, PartitionObjectID, IsPrimary, RecipientObjectID)
VALUES ('t-ch-u1-0000-0000-0000-000000000000', 'Grace Morgan', 'Grace Morgan', '', 't-part-1-0000-0000-0000-000000000000', 1, 't-user-1-0000-0000-0000-000000000000'),
       ('t-ch-u2-0000-0000-0000-000000000000', 'Hank Lee', 'Hank Lee', '', 't-part-1-0000-0000-0000-000000000000', 1, 't-user-2-0000-0000-0000-000000000000');
UPDATE Subscribers SET Language=1033, TimeZoneId=0, AddressMode=0, Speed=100, Volume=50, PromptSpeed=100, PromptVolume=50, ListInDirectory=1,
  MediaSwitchObjectID='t-ms-1-0000-0000-0000-000000000000', MailstoreObjectId='t-mbx-1-0000-0000-0000-000000000000';
UPDATE CallHandlers SET Language=1033, RecipientObjectIdType=1, AfterMessageAction=1, MaxMsgLen=300, EditMsg=1, IsTemplate=0,
  MediaSwitchObjectID='t-ms-1-0000-0000-0000-000000000000', UseDefaultTimeZone=1;
