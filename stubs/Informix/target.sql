-- Makes a copy of server.sql the second sample server, the target of a hot mode move (stubs/sample
-- names it after this machine): the same configuration, its own location name, and the first
-- server's users known here only through the global user list that directory replication gives
-- both servers; their handlers are not here.
UPDATE vw_location SET DisplayName='cucsecond';
UPDATE vw_locationvms SET SmtpDomain='cucsecond.example.local';
DELETE FROM vw_smtpaddress;
DELETE FROM vw_mailbox WHERE UserObjectID IN (SELECT ObjectId FROM vw_subscriber);
DELETE FROM vw_user WHERE ObjectId IN (SELECT ObjectId FROM vw_subscriber);
DELETE FROM vw_subscriber;
DELETE FROM vw_callhandler WHERE ObjectId <> 'ch-1-0000-0000-0000-000000000000';
DELETE FROM vw_callhandlerowner;
DELETE FROM vw_dtmfaccessid WHERE Parent_GlobalUserObjectID IS NOT NULL OR Parent_HandlerObjectID NOT IN (SELECT ObjectId FROM vw_callhandler UNION SELECT ObjectId FROM vw_interviewhandler UNION SELECT ObjectId FROM vw_directoryhandler);
DELETE FROM vw_handler WHERE ObjectID NOT IN (SELECT ObjectId FROM vw_callhandler UNION SELECT ObjectId FROM vw_interviewhandler UNION SELECT ObjectId FROM vw_directoryhandler);
