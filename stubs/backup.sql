-- Stands in for the output of the backup tool that makes the directory backups this program
-- imports: the tables and columns the import reads, with a few rows of each kind. stubs/sample
-- turns it into backup.mdb (a SQLite file, see stubs/OleDb). Text compares ignore case, as in Access.
CREATE TABLE VersionInfo (UnityVersionMajor INT, UnityVersionMinor INT, UnityVersionBuild INT, UnityVersionRev INT,
  UnityVersionbCUC BOOLEAN, BackupType INT, UnityServerName TEXT COLLATE NOCASE, BackedupServerName TEXT COLLATE NOCASE,
  BackupStartTime DATETIME, UserName TEXT, DomainName TEXT);
INSERT INTO VersionInfo VALUES (14, 0, 10000, 1, 1, 0, 'cucsource', 'cucsource', '2026-11-30 22:15:00', 'backupadmin', 'example.local');

CREATE TABLE MDBVersion (Version INT);
INSERT INTO MDBVersion VALUES (60);

CREATE TABLE ProblemReport (MDBObjectID TEXT, ObjectType INT, SubObjectName TEXT, ProblemDescription TEXT);

CREATE TABLE CUC_Partition (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Name TEXT COLLATE NOCASE, Description TEXT,
  Selected BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '');
INSERT INTO CUC_Partition (ObjectID, Name) VALUES ('b-part-1', 'cucsource Partition');

CREATE TABLE COS (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE, NewObjectID TEXT DEFAULT '');
INSERT INTO COS (ObjectID, DisplayName) VALUES ('b-cos-1', 'Voice Mail User COS');

CREATE TABLE Subscribers (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, FirstName TEXT, LastName TEXT,
  DisplayName TEXT COLLATE NOCASE, DTMFAccessID TEXT, CallHandlerObjectID TEXT, COSObjectID TEXT, PartitionObjectID TEXT,
  LocationObjectID TEXT, MediaSwitchObjectID TEXT, SwitchID TEXT, Language INT DEFAULT 1033, IsTemplate BOOLEAN DEFAULT 0,
  Undeletable BOOLEAN DEFAULT 0, VoiceName BLOB, Selected BOOLEAN DEFAULT 0, New BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '',
  NewPartitionObjectID TEXT DEFAULT '');
INSERT INTO Subscribers (ObjectID, Alias, FirstName, LastName, DisplayName, DTMFAccessID, CallHandlerObjectID, COSObjectID, PartitionObjectID)
VALUES ('b-user-1', 'jsmith', 'John', 'Smith', 'John Smith', '2001', 'b-ch-u1', 'b-cos-1', 'b-part-1'),
       ('b-user-2', 'akhan', 'Amira', 'Khan', 'Amira Khan', '2002', 'b-ch-u2', 'b-cos-1', 'b-part-1');

CREATE TABLE CallHandlers (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, TextName TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  DTMFAccessID TEXT, PartitionObjectID TEXT, IsPrimary BOOLEAN DEFAULT 0, RecipientObjectID TEXT, AdministratorObjectID TEXT,
  PostGreetingRecordingObjectID TEXT, PlayAfterMessageRecordingObjectID TEXT, VoiceName BLOB, Selected BOOLEAN DEFAULT 0,
  NewObjectID TEXT DEFAULT '', NewPartitionObjectID TEXT DEFAULT '');
INSERT INTO CallHandlers (ObjectID, TextName, DisplayName, DTMFAccessID, PartitionObjectID, IsPrimary, RecipientObjectID)
VALUES ('b-ch-1', 'Sales', 'Sales', '3001', 'b-part-1', 0, 'b-user-1'),
       ('b-ch-2', 'Opening Greeting', 'Opening Greeting', '', 'b-part-1', 0, 'b-user-2'),
       ('b-ch-u1', 'John Smith', 'John Smith', '', 'b-part-1', 1, 'b-user-1'),
       ('b-ch-u2', 'Amira Khan', 'Amira Khan', '', 'b-part-1', 1, 'b-user-2');

CREATE TABLE PublicDistributionLists (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  DTMFAccessID TEXT, PartitionObjectID TEXT, VoiceName BLOB, Selected BOOLEAN DEFAULT 0, New BOOLEAN DEFAULT 0,
  NewObjectID TEXT DEFAULT '', NewPartitionObjectID TEXT DEFAULT '');
INSERT INTO PublicDistributionLists (ObjectID, Alias, DisplayName, DTMFAccessID, PartitionObjectID)
VALUES ('b-dl-1', 'salesteam', 'Sales Team', '4001', 'b-part-1'),
       ('b-dl-2', 'allvoicemailusers', 'All Voice Mail Users', '', 'b-part-1');

CREATE TABLE PublicDistributionListMembers (DLObjectID TEXT COLLATE NOCASE, SubscriberObjectID TEXT COLLATE NOCASE);
INSERT INTO PublicDistributionListMembers VALUES ('b-dl-1', 'b-user-1'), ('b-dl-1', 'b-user-2'), ('b-dl-2', 'b-user-2');

CREATE TABLE NameLookupHandlers (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  DTMFAccessID TEXT, PartitionObjectID TEXT, SearchScopeObjectID TEXT, ExitObjectID TEXT, NoInputObjectID TEXT,
  NoSelectionObjectID TEXT, ZeroObjectID TEXT, VoiceName BLOB, Selected BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '',
  NewPartitionObjectID TEXT DEFAULT '');
INSERT INTO NameLookupHandlers (ObjectID, Alias, DisplayName, DTMFAccessID, PartitionObjectID, ExitObjectID, ZeroObjectID)
VALUES ('b-nl-1', 'companydirectory', 'Company Directory', '5001', 'b-part-1', 'b-ch-2', 'b-ch-1'),
       ('b-nl-2', 'salesdirectory', 'Sales Directory', '', 'b-part-1', 'b-ch-1', '');

CREATE TABLE Interviewers (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, Alias TEXT COLLATE NOCASE, DisplayName TEXT COLLATE NOCASE,
  DTMFAccessID TEXT, PartitionObjectID TEXT, RecipientObjectID TEXT, AfterMessageObjectID TEXT, VoiceName BLOB,
  Selected BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '', NewPartitionObjectID TEXT DEFAULT '');
INSERT INTO Interviewers (ObjectID, Alias, DisplayName, DTMFAccessID, PartitionObjectID, RecipientObjectID)
VALUES ('b-ih-1', 'survey', 'Customer Survey', '6001', 'b-part-1', 'b-user-1');

CREATE TABLE CUC_PostGreetingRecording (ObjectID TEXT COLLATE NOCASE PRIMARY KEY, DisplayName TEXT COLLATE NOCASE,
  Selected BOOLEAN DEFAULT 0, NewObjectID TEXT DEFAULT '');
INSERT INTO CUC_PostGreetingRecording (ObjectID, DisplayName) VALUES ('b-pgr-1', 'Call Recording Notice');

CREATE TABLE CUC_PostGreetingRecordingStreams (PostGreetingRecordingObjectID TEXT COLLATE NOCASE, LanguageCode INT, Stream BLOB);
