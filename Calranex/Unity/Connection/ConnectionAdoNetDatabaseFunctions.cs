/*
 * Wraps an Informix connection with helpers that run SQL, build and run stored procedure calls,
 * fill readers, tables and data sets, find directory objects by alias, name or extension, and fill
 * combo boxes. A procedure call is built as text: StartNewCommand takes the static build
 * semaphore, the AddCommandParam overloads append name=value pairs, and ExecuteProc closes the
 * text and runs it, releasing both semaphores. Most statements share one IfxCommand guarded by the
 * static command semaphore. Failures become log entries, DbFetchResult values or default returns,
 * often after reopening the connection. Background fills run a blocking fill on a task behind a
 * modal splash screen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IBM.Data.Informix;
using Calranex.Utility;

namespace Calranex.Unity.Connection
{
    /// <summary>
    /// Owns the connection passed to its constructor: Dispose disposes it together with the shared
    /// command and the splash screen. Both semaphores are static, so every instance in the process
    /// takes turns building procedure text and using its command, even when the instances sit on
    /// different connections.
    /// </summary>
    public class ConnectionAdoNetDatabaseFunctions : IDisposable
    {
        /// <summary>
        /// Kinds of owner a DTMF access id row can have. ExtensionExists picks one from the parent
        /// columns of the first matching row, and GetObjectDescription uses it to choose which view
        /// supplies the display name and access id.
        /// </summary>
        public enum ObjectsTypesWithExtensions
        {
            User,
            Handler,
            PublicDistributionList,
            Contact,
            Location
        };

        /// <summary>How a stored credential is encrypted</summary>
        public enum CredentialEncryptionType
        {
            Md5NoSeed = 1,
            Seeded = 4,
        }

        /// <summary>The hash a stored credential was made with</summary>
        public enum CredentialEncryptionDetail
        {
            Md5 = 0,
            Sha1 = 1,
            Sha512 = 2,
        }

        /// <summary>
        /// Lets CloseSplash call itself again on the splash screen's UI thread when it is reached
        /// from the worker task of a background fill.
        /// </summary>
        private delegate void CloseSplashDelegate();

        /// <summary>
        /// The stored procedure call under construction. It runs from 'execute procedure name ( '
        /// through each appended 'param=value,' pair. It only has meaning between a successful
        /// StartNewCommand and the ExecuteProc or GetProcString call that closes it with ')'.
        /// </summary>
        private string _commandString;
        /// <summary>
        /// Single command object reused by SetLockMode, CallStoredProc, CallStoredProcNoRet,
        /// GetCount, ExecuteQuery, ExecuteNonQuery and FillDataReader. All of these except
        /// SetLockMode reset its parameters, text and connection while holding _procCommandPool, so
        /// one statement's parameters never reach the next.
        /// </summary>
        private readonly IBM.Data.Informix.IfxCommand _command = new IBM.Data.Informix.IfxCommand();
        /// <summary>
        /// Timeout for every wait on either semaphore. 300000 ms is 300 seconds, the same span as
        /// the SET LOCK MODE TO WAIT 300 statement in SetLockMode. When a wait runs out, the caller
        /// logs and fails instead of blocking any longer.
        /// </summary>
        private const int LockWaitTimeMs = 300000;

        private readonly IBM.Data.Informix.IfxConnection _iFxConnection;
        private readonly string _serverName;
        /// <summary>
        /// Login written into the pAuditAlias parameter by StartNewCommand. When it is empty,
        /// AddCommandParam leaves that parameter out, because the audit parameters are added with
        /// pAddOnlyIfNonEmpty set to true.
        /// </summary>
        private readonly string _netAdoLogin = "";
        /// <summary>
        /// Cache behind GreetingsAdministratorRoleObjectId; it stays empty until a lookup returns a
        /// value.
        /// </summary>
        private string _greetingsAdministratorRoleObjectId;
        
        /// <summary>
        /// Static and so shared by all instances: the slot for running a statement on _command.
        /// With an initial and maximum count of 1 it acts as a mutex. Releasing it while its count
        /// is already 1 would throw SemaphoreFullException, which is why every release is preceded
        /// by a CurrentCount != 1 check.
        /// </summary>
        private static readonly SemaphoreSlim _procCommandPool = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Static slot held from StartNewCommand until the procedure text is run or handed back, so
        /// only one procedure call can be under construction at a time in the whole process.
        /// CallStoredProc, CallStoredProcNoRet, GetProcString and ClearProcMonitor release it.
        /// </summary>
        private static readonly SemaphoreSlim _procBuildPool = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Result holders for the background fills. The worker task writes them and the UI thread
        /// reads them after the splash dialog closes. _backgroundDataSet is also disposed in
        /// Dispose.
        /// </summary>
        DataTable _backgroundDataTable = new DataTable();
        System.Data.DataSet _backgroundDataSet = new DataSet();
        /// <summary>
        /// The task started by the latest background fill and the DbFetchResult it produced. The
        /// cancel check after ShowDialog reads the task's Status.
        /// </summary>
        private Task _backgroundTask;
        private DbFetchResult _backgroundReturnValue;

        /// <summary>
        /// Location id written as a quoted literal into the local-only filters of
        /// FillComboBoxWithObjects, FindUserByAliasOrExtension,
        /// FindDistributionListByAliasNameOrExtension and FetchUserInfoByAliasOrExtension. Unlike
        /// the search values, it is not bound as a parameter.
        /// </summary>
        public string PrimaryLocationObjectId { get; set; }
        /// <summary>
        /// Same pattern that the AddCommandParam overloads write inline for date values before
        /// casting them with ::datetime year to fraction: four-digit year, month, day and 24-hour
        /// time with seconds.
        /// </summary>
        public const string InformixDateFormatString = @"yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Modal splash shown by the background fill methods while their task runs. The task closes
        /// it through CloseSplash.
        /// </summary>
        private readonly Utility.FrmSplashScreen _splashScreen = new Utility.FrmSplashScreen();

        /// <summary>
        /// Owner passed to the splash screen's ShowDialog. FillDataSetSortedColumnNamesBackground
        /// sets it to null when the form is disposed or disposing.
        /// </summary>
        public Form InvokingForm { get; set; }

        public string GreetingsAdministratorRoleObjectId
        {
            // Looks the role id up on the first read and caches it. An empty result is not cached,
            // so each later read repeats the query until a value comes back. When no row matches,
            // GetSingleValueFromQuery also logs an error, because error suppression is left at
            // false.
            get
            {
                if (string.IsNullOrEmpty(_greetingsAdministratorRoleObjectId))
                {
                    _greetingsAdministratorRoleObjectId = GetSingleValueFromQuery("SELECT ObjectID FROM vw_role where rolename='Greeting Administrator'");
                }
                return _greetingsAdministratorRoleObjectId;
            }
        }
        
        /// <summary>
        /// Stores the connection without opening it. On a null connection it logs and returns,
        /// leaving the connection and server name unset and the login empty. Later calls then fail
        /// their null checks, and CycleDatabaseConnection returns false for them, so each method
        /// gives its failure value.
        /// </summary>
        public ConnectionAdoNetDatabaseFunctions(IBM.Data.Informix.IfxConnection pIFxConnectionToUse,string pNetAdoLogin, Form pInvokingForm, string pServerName = "")
        {
            if (pIFxConnectionToUse == null)
            {
                Logger.Log("Error - Empty IfxConnection object passed into ConnectionAdoNetDatabaseFunctions create");
                return;
            }
            _iFxConnection = pIFxConnectionToUse;
            InvokingForm = pInvokingForm;
            _netAdoLogin = pNetAdoLogin;
            _serverName = pServerName;
        }

        public ConnectionState GetIfxConnectionStatus()
        {
            // Reports Closed when no connection was supplied, so callers need no separate null
            // check before reading the state.
            return _iFxConnection != null ? _iFxConnection.State : ConnectionState.Closed;
        }

        /// <summary>
        /// Standard dispose pattern: managed members are disposed only when disposing is true. The
        /// connection supplied to the constructor is disposed here too, so the code that created it
        /// must not use it after this object is disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _backgroundDataSet.Dispose();
                _iFxConnection?.Dispose();
                _splashScreen?.Dispose();
                _command?.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void SetLockMode()
        {
            // Needs an already open connection. Unlike the query methods, it does not try to
            // reopen a closed one.
            if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) setting lock mode failed - adodb connection not open");

                return;
            }


            // Clears any parameters left on the shared command by an earlier statement so they are
            // not sent with this one. The method does not take _procCommandPool while it uses
            // _command.
            _command.Parameters.Clear();

            _command.CommandType = CommandType.Text;
            _command.Connection = _iFxConnection;

            // Informix counts this wait in seconds, so sessions wait up to 300 seconds on a locked
            // row instead of failing at once. That matches the 300000 ms LockWaitTimeMs used for
            // the semaphores.
            _command.CommandText = "SET LOCK MODE TO WAIT 300";

            try
            {
                _command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Logger.Log("(error) setting lock mode:" + ex);
            }
                      
            // This line runs whether or not the statement succeeded, so a failure shows only in
            // the error entry written by the catch.
            Logger.Log("SET LOCK MODE WAIT for DB to 300 seconds:" + _serverName);
        }

        /// <summary>
        /// Recovery step used by most failure paths in this class: it closes and reopens the
        /// existing connection object. It returns true only when the state after Open is Open. An
        /// exception from Close or Open is logged and gives false, which callers turn into their
        /// own failure value.
        /// </summary>
        public bool CycleDatabaseConnection()
        {
            Logger.Log("(warning) attempting to reconnect via ODBC - connection has been lost");
            if (_iFxConnection == null)
            {
                return false;
            }

            try
            {
                // Close runs first so that Open starts from a closed state; ADO.NET connections
                // throw when Open is called on one that is already open.
                _iFxConnection.Close();
                _iFxConnection.Open();
            }
            catch (Exception ex)
            {
                Logger.Log("(error) failed to reestablish database connectivity in CycleDatabaseConnection:" + ex);
                return false;
            }

            return _iFxConnection.State == ConnectionState.Open;
        }

        /// <summary>
        /// Builds a diagnostic copy of a query for DbFetchResult.SqlQuery, listing each parameter
        /// on its own line under the text. The parameters created in this file have empty names.
        /// For example, a query with one bound value 5 yields the text, a newline, 'Parameters:', a
        /// newline, and then four spaces of indent, the empty name and ' = 5'. A query without
        /// parameters comes back unchanged.
        /// </summary>
        private string GetFullSQLQueryWithParams(string pBaseSqlQuery, IBM.Data.Informix.IfxCommand pCommand, string pIndentString = "    ")
        {
            var sqlQuery = pBaseSqlQuery;
            if (pCommand.Parameters.Count > 0)
            {
                sqlQuery += Environment.NewLine + "Parameters:" + Environment.NewLine;
                foreach (IBM.Data.Informix.IfxParameter parameter in pCommand.Parameters)
                {
                    sqlQuery += string.Format("{0}{1} = {2}{3}", pIndentString, parameter.ParameterName, parameter.Value, Environment.NewLine);
                }
            }

            return sqlQuery;
        }

        /// <summary>
        /// Reads one value from vw_Configuration, with the full name bound as a parameter. An empty
        /// or null name breaks into an attached debugger and returns empty without querying. A
        /// missing row also gives an empty string, after GetSingleValueFromQuery logs an error for
        /// it.
        /// </summary>
        public string GetConfigurationString(string pFullConfigurationItemName)
        {
            if (string.IsNullOrEmpty(pFullConfigurationItemName))
            {
                if (Debugger.IsAttached) Debugger.Break();

                Logger.Log("(error) empty full name value passed into GetConfigurationString on ConnectionADONETDatabaseFunctions");

                return "";
            }

            Logger.Log("[debug] GetConfigurationString param pFullConfigurationItemName=" + pFullConfigurationItemName, true, false, true, true);
            return GetSingleValueFromQuery("SELECT Value FROM vw_Configuration WHERE FullName=?", false, "", pFullConfigurationItemName);
        }

        public string GetRemoteFileName()
        {
            // Starts a call to csp_allocatevoicefile that carries only the audit parameters. If
            // the build semaphore cannot be taken or the connection cannot be reopened, the method
            // returns empty before anything runs.
            if (!StartNewCommand("csp_allocatevoicefile")) return "";

            string objectId;
            // ExecuteProc closes the text and runs it through CallStoredProc. That returns the
            // first column of the first row as the file name and releases the build semaphore
            // taken above, even when the call fails.
            var sqlResult = ExecuteProc(out objectId);
            if (!sqlResult.Successful)
            {
                if (Debugger.IsAttached) Debugger.Break();

                Logger.Log("(error) failure fetching remote file name in GetRemoteFileName on ConnectionADONETDatabaseFunctions:" + sqlResult.ErrorDetails);

                return "";
            }

            return objectId;

        }

        /// <summary>
        /// Reads TimeDeleted for a stream file by file name; a null name is bound as an empty
        /// string. No row, a null column or a failed query all give an empty string and count as
        /// not deleted. A value DateTime.TryParse cannot read is logged and gives false. A time at
        /// or before now gives true. A time in the future breaks into an attached debugger and
        /// gives false.
        /// </summary>
        public bool IsStreamFileMarkedDeleted(string pStreamFileName)
        {
            DateTime deleteTime;
            string returnValue = GetSingleValueFromQuery("SELECT TimeDeleted FROM vw_StreamFile WHERE FileName=?", false, "", pStreamFileName ?? "");
            if (returnValue.Length == 0) return false;

            if (!DateTime.TryParse(returnValue, out deleteTime))
            {
                Logger.Log("(error) converting date in IsStreamFileMarkedDeleted:" + returnValue);
                if (Debugger.IsAttached) Debugger.Break();

                return false;
            }

            // CompareTo returns zero or less when the delete time equals or precedes the current
            // local time.
            if (deleteTime.CompareTo(DateTime.Now) <= 0) return true;

            // some sanity checking - we are doing something in the time 
            // from now to the delete time 
            if (Debugger.IsAttached) Debugger.Break();

            return false;
        }

        /// <summary>
        /// Checks extension text without touching the database. Traces: null or empty returns
        /// pAllowBlank. ' 123 ' with pMinimumDigits 4 trims to '123', which is shorter than 4 and
        /// fails. '12a' fails the parse. '-5' parses but is negative and fails. '+5' and '0042'
        /// both pass. Digits beyond the range of long fail the parse. Message boxes appear only
        /// when pDisplayErrorReasons is set.
        /// </summary>
        public static bool IsValidExtension(string pExtension, int pMinimumDigits = 0, bool pAllowBlank = true, bool pDisplayErrorReasons = false)
        {
            if (string.IsNullOrEmpty(pExtension))
            {
                return pAllowBlank;
            }

            // Trimming comes before the length check, so surrounding spaces count neither toward
            // pMinimumDigits nor against the parse.
            pExtension = pExtension.Trim();

            if (pExtension.Length < pMinimumDigits)
            {
                if (pDisplayErrorReasons)
                {
                    MessageBox.Show("Extensions must be at least " + pMinimumDigits + " digits in length");
                }
                return false;
            }


            // Only whitespace-only text can reach here with length 0, since null and empty text
            // returned at the top. With a minimum above 0 it was already rejected, so this branch
            // accepts it only when no minimum is set.
            if (pExtension.Length == 0 && pMinimumDigits == 0)
            {
                return true;
            }

            long extValue;
            // long.TryParse with default integer rules accepts a leading sign and surrounding
            // white space, so '+5' passes and '-5' is rejected by the sign check that follows
            // rather than here.
            if (!long.TryParse(pExtension, out extValue))
            {
                if (pDisplayErrorReasons)
                {
                    MessageBox.Show("Only numbers are allowed for the extension number");
                }
                return false;
            }

            if (extValue < 0)
            {
                if (pDisplayErrorReasons)
                {
                    MessageBox.Show("Only non negative numbers are allowed for the extension number");
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gives the same 1 or 0 form that the AddCommandParam overloads write for boolean values.
        /// </summary>
        public static int IntFromBool(bool pBool)
        {
            return pBool ? 1 : 0;
        }

        /// <summary>
        /// Builds a readable label for a menu key action. Fixed actions map to constant text with
        /// no database access. Transfer reads the alternate contact number of the menu entry.
        /// Conversation branches on the lowered conversation name and, for handler routes, reads
        /// the destination's display name. An unknown action or name breaks into an attached
        /// debugger, is logged, and comes back as an '(error)' string rather than an exception.
        /// </summary>
        public string GetActionDescription(string pConversationName,
            int pAction,
            string pDestinationObjectId,
            string pMenuEntryObjectId
            )
        {
            string transferNumber, statusMsg;


            switch (pAction)
            {
                case (int)MenuAction.Ignore:
                    return "Ignore Key";
                case (int)MenuAction.Hangup:
                    return "Hang Up";
                case (int)MenuAction.ErrorGreeting:
                    return "Goto Error Greeting";
                case (int)MenuAction.TakeMess:
                    return "Take Message";
                case (int)MenuAction.SkipGreeting:
                    return "Skip Greeting";
                case (int)MenuAction.RepeatGreeting:
                    return "Repeat Greeting";
                case (int)MenuAction.NextRoutingRule:
                    return "Route from next call routing rule";
                case (int)MenuAction.Transfer:
                    // The menu entry id is bound as a parameter, and a null id is bound as an
                    // empty string. A missing row gives an empty number, so the placeholder on the
                    // next line is used. Error logging is left on, so that miss is also logged.
                    transferNumber = GetSingleValueFromQuery("SELECT TransferNumber FROM vw_AlternateContactNumber WHERE MenuEntryObjectID=?", false, "", pMenuEntryObjectId ?? "");
                    if (transferNumber.Length == 0) transferNumber = "[EMPTU]";
                    return "Transfer to alternate contact number:" + transferNumber;

                case (int)MenuAction.Conversation:
                    // A null or empty name returns an error text here without a log entry or a
                    // debugger break, unlike the unknown-name case at the end of the switch.
                    if (string.IsNullOrEmpty(pConversationName))
                    {
                        return "(error) invalid empty conversaton name passed to GetActionDescription on ConnectionADONETDatabaseFunctions";
                    }
                    // Matching uses the lowercase form, so 'SubSignIn' and 'subsignin' both take
                    // the first case. Each label in this switch must therefore be written in
                    // lowercase to be reachable.
                    switch (pConversationName.ToLower())
                    {
                        case "subsignin":
                            return "Route to user sign in";
                        case "greetingsadministrator":
                            return "Route to Greetings administrator";
                        case "convhotelcheckedout":
                            return "Route to checked out hotel guest conversation";
                        case "convcvmmboxreset":
                            return "Route to Community Voice Mail box reset";
                        case "avconvsystemtransfer":
                        case "subsystransfer":
                            return "Route to user system transfer";
                        case "systemtransfer":
                            return "Route to system transfer";
                        case "avconveasysignin":
                        case "easysignin":
                            return "Route to easy subscriber sign in";
                        case "transferaltcontactnumber":
                            return "Alternate contact number";
                        case "broadcastmessageadministrator":
                            return "Broadcast message administrator";
                        case "ad":



                            // pFailIfNoData is true, so a successful result guarantees that the
                            // first table has at least one row and that Rows[0] below exists. A
                            // failed query or a missing handler returns 'Invalid Link!'.
                            var directoryHandlerStrList =
                            "SELECT DisplayName, DTMFAccessID FROM vw_DirectoryHandler WHERE ObjectID=?";
                            System.Data.DataSet dsDirectyHandlerQryRslt;
                            var directoryHandlerResult = FillDataSetBlocking(
                                directoryHandlerStrList, out dsDirectyHandlerQryRslt, true, pDestinationObjectId ?? "");

                            

                            if (!directoryHandlerResult.Successful)
                            {
                                return "Invalid Link!";
                            }
                            return "Route to name lookup handler:" + dsDirectyHandlerQryRslt.Tables[0].Rows[0]["DisplayName"];
                        case "phtransfer":

                            string callHandlerPhtransferQuery =
                                "SELECT DisplayName, Recipient_SubscriberObjectID, isPrimary FROM vw_CallHandler WHERE ObjectID=?";
                            System.Data.DataSet dsCallHandlerPhtransferQry;
                            DbFetchResult scratch = FillDataSetBlocking(
                                callHandlerPhtransferQuery, out dsCallHandlerPhtransferQry, true, pDestinationObjectId ?? "");

                            if (!scratch.Successful)
                            {
                                return "Invalid Link!";
                            }

                            // isPrimary is parsed from its text. A nonzero value switches the
                            // label to the subscriber named by Recipient_SubscriberObjectID,
                            // looked up in vw_Subscriber; zero keeps the handler's own display
                            // name.
                            if (Int16.Parse(dsCallHandlerPhtransferQry.Tables[0].Rows[0]["isPrimary"].ToString()) != 0)
                            {
                                transferNumber = GetSingleValueFromQuery("SELECT DisplayName from vw_Subscriber WHERE ObjectId=?", false, "", dsCallHandlerPhtransferQry.Tables[0].Rows[0]["Recipient_SubscriberObjectID"].ToString());
                                if (transferNumber.Length > 0)
                                {
                                    statusMsg = "Ring phone for subscriber:" + transferNumber;
                                }
                                else
                                {
                                    statusMsg = "Ring phone for subscriber: (empty)";
                                }
                            }
                            else
                            {
                                statusMsg = "Ring phone for call handler=" + dsCallHandlerPhtransferQry.Tables[0].Rows[0]["DisplayName"];
                            }

                            return statusMsg;

                        case "phgreeting":


                            // Same lookup as the phtransfer case with the same isPrimary rule;
                            // only the wording of the label differs.
                            string callHandlerPhGreetingQuery =
                                "SELECT DisplayName, isPrimary, Recipient_SubscriberObjectID FROM vw_CallHandler WHERE ObjectID=?";
                            System.Data.DataSet dsCallHandlerQryPhGreeting;
                            DbFetchResult PGScratch = FillDataSetBlocking(
                                callHandlerPhGreetingQuery, out dsCallHandlerQryPhGreeting, true, pDestinationObjectId ?? "");

                            if (!PGScratch.Successful)
                            {
                                return "Invalid Link!";
                            }

                            if (Int16.Parse(dsCallHandlerQryPhGreeting.Tables[0].Rows[0]["isPrimary"].ToString()) != 0)
                            {
                                transferNumber = GetSingleValueFromQuery("SELECT DisplayName from vw_Subscriber WHERE ObjectId=?", false, "", dsCallHandlerQryPhGreeting.Tables[0].Rows[0]["Recipient_SubscriberObjectID"].ToString());
                                if (transferNumber.Length > 0)
                                {
                                    statusMsg = "Send to greeting for subscriber:" + transferNumber;
                                }
                                else
                                {
                                    statusMsg = "Send to greeting for subscriber: (empty)";
                                }
                            }
                            else
                            {
                                statusMsg = "Send to greeting for call handler=" + dsCallHandlerQryPhGreeting.Tables[0].Rows[0]["DisplayName"];
                            }

                            return statusMsg;

                        case "phinterview":
                        case "chinterview":
                            string interviewHandlerQuery = "SELECT DisplayName FROM vw_InterviewHandler WHERE ObjectID=?";
                            // Error logging is suppressed and 'Invalid Link!' is the fallback, so
                            // a missing interview handler reads 'Send to interviewer:Invalid
                            // Link!'.
                            transferNumber = GetSingleValueFromQuery(interviewHandlerQuery, true, "Invalid Link!", pDestinationObjectId ?? "");
                            return "Send to interviewer:" + transferNumber;

                        default:
                            if (Debugger.IsAttached) Debugger.Break();

                            Logger.Log("(error) unknown conversation name encountered in ConstructActionDescription on ConnectionADONETDatabaseFunctions:" + pConversationName);
                            return "(error) invalid conversation name:" + pConversationName;
                    }
                default:
                    if (Debugger.IsAttached) Debugger.Break();

                    Logger.Log("(error) unknown action ID encountered in ConstructActionDescription on ConnectionADONETDatabaseFunctions:" + pAction);
                    return "(error) invalid action ID:" + pAction;
            }
        }

        /// <summary>
        /// Maps a table or view name to the column or columns that identify a row in it. The name
        /// is lowercased first, so a label can match only when it is written in lowercase. Any name
        /// not listed falls back to the single column objectid. A null or empty name, and three
        /// listed views, give an empty list. Each call builds a new list, so callers may change it
        /// freely.
        /// </summary>
        public static List<string> GetUniqueColumnForTable(string pTableName)
        {
            var uniqueIndex = new List<String>();
            if (string.IsNullOrEmpty(pTableName))
            {
                Logger.Log("(error) empty pTableName passed to GetUniqueColumnForTable on ConnectionODBCDatabaseFunctons");
                return uniqueIndex;
            }

            switch (pTableName.ToLower())
            {
                // Composite keys come back in the order they are added. For this table the list is
                // BroadcastMessageObjectID, then SubscriberObjectID.
                case "tbl_broadcastmessagerecipient":
                case "vw_broadcastmessagerecipient":
                    uniqueIndex.Add("BroadcastMessageObjectID");
                    uniqueIndex.Add("SubscriberObjectID");
                    break;

                case "tbl_callactionparentobjectmap":
                case "vw_callactionparentobjectmap":
                    uniqueIndex.Add("LocalizationKey");
                    break;

                case "tbl_conversation":
                case "vw_conversation":
                    uniqueIndex.Add("ConversationName");
                    break;
                case "tbl_directoryhandlerpromptstreamfile":
                case "vw_directoryhandlerpromptstreamfile":
                    uniqueIndex.Add("StreamFileObjectID");
                    break;
                case "tbl_dispatchmessage":
                    uniqueIndex.Add("MessageObjectID");
                    break;
                case "tbl_externalserviceserver":
                case "vw_externalserviceserver":
                    uniqueIndex.Add("ExternalServiceObjectID");
                    break;
                case "tbl_greeting":
                case "vw_greeting":
                case "vw_greetingdisplay":
                    uniqueIndex.Add("callhandlerobjectid");
                    uniqueIndex.Add("greetingtype");
                    break;
                case "tbl_greetingstreamfile":
                case "vw_greetingstreamfile":
                    uniqueIndex.Add("StreamFileObjectID");
                    break;
                case "tbl_hospitalityguest":
                case "vw_hospitalityguest":
                    uniqueIndex.Add("GuestID");
                    break;
                case "tbl_installedlanguage":
                case "vw+installedlanguage":
                    uniqueIndex.Add("LanguageCode");
                    uniqueIndex.Add("LanguageType");
                    break;
                case "tbl_interviewquestion":
                case "vw_interviewquestion":
                    uniqueIndex.Add("interviewhandlerobjectid");
                    uniqueIndex.Add("questionnumber");
                    break;
                case "tbl_languagemap":
                case "vw_languagemap":
                    uniqueIndex.Add("LanguageCode");
                    break;
                case "tbl_localizedtext":
                case "vw_localizedtext":
                    uniqueIndex.Add("localizationKey");
                    break;
                case "tbl_loggerjavamapping":
                case "vw_loggerjavamapping":
                    uniqueIndex.Add("classes");
                    uniqueIndex.Add("flag");
                    break;
                case "tbl_mailboxmap":
                case "vw_mailboxmap":
                    uniqueIndex.Add("UserObjectID");
                    break;
                case "tbl_mediaportconfigstate":
                    uniqueIndex.Add("mediaportObjectID");
                    break;
                case "tbl_mediaportgroupconfigstate":
                    uniqueIndex.Add("MediaPortGroupObjectID");
                    break;
                case "tbl_notificationrulecriteria":
                case "tbl_notificationruleevent":
                case "vw_notificationrulecriteria":
                case "vw_notificationruleevent":
                    uniqueIndex.Add("NotificationRuleObjectID");
                    break;
                case "tbl_personalcontactphone":
                case "vw_personalcontactphone":
                case "vw_personalcontactphonenumber":
                    uniqueIndex.Add("personalContactObjectID");
                    break;
                case "tbl_postgreetingrecordingstreamfile":
                case "vw_postgreetingrecordingstreamfile":
                    uniqueIndex.Add("StreamFileObjectID");
                    break;
                case "tbl_privilegeoperationmap":
                    uniqueIndex.Add("ID");
                    break;
                case "tbl_roleprivilegemap":
                    uniqueIndex.Add("RoleObjectID");
                    uniqueIndex.Add("PrivalegeObjectID");
                    break;
                case "tbl_schedulesetmembermap":
                case "vw_schedulesetmembermap":
                    uniqueIndex.Add("ScheduleSetObjectID");
                    break;
                case "tbl_schmainformation":
                case "vw_schemainformation":
                    uniqueIndex.Add("product");
                    break;
                case "tbl_subscribertimelastcall":
                case "vw_subscribertimelastcall":
                    uniqueIndex.Add("SubscriberObjectID");
                    break;
                case "tbl_taskContext":
                    uniqueIndex.Add("Name");
                    uniqueIndex.Add("TaskPeriodicObjectID");
                    break;
                case "tbl_taskDefinition":
                    uniqueIndex.Add("name");
                    break;
                case "tbl_timezone":
                case "vw_timezone":
                    uniqueIndex.Add("tzname");
                    break;
                case "tbl_transferoption":
                case "vw_transferoption":
                case "vw_transferoptiondisplay":
                    uniqueIndex.Add("CallHandlerObjectID");
                    uniqueIndex.Add("TransferOptionType");
                    break;
                case "tbl_usercredentialhistory":
                case "vw_usercredentialhistory":
                    uniqueIndex.Add("UserObjectID");
                    uniqueIndex.Add("CredentialType");
                    uniqueIndex.Add("ChangeID");
                    break;
                case "vw_chk_mediaport_portsneedrestart":
                    uniqueIndex.Add("VMSServerObjectID");
                    break;
                case "vw_chk_mediaportgroup_nommwinoffcodes":
                    uniqueIndex.Add("displayname");
                    break;
                case "vw_chk_mediaswitch_nomwi":
                case "vw_chk_mediaswitch_noportsanswer":
                case "vw_chk_mediaswitch_noportsnotification":
                case "vw_chk_mediaswitch_noportstrap":
                    uniqueIndex.Add("mediaswitchObjectID");
                    break;
                // Every configuration view in this group is keyed by FullName, the same column
                // GetConfigurationString filters on.
                case "vw_configuration_advsetting_api":
                case "vw_configuration_advsetting_conversations":
                case "vw_configuration_advsetting_cpca":
                case "vw_configuration_advsetting_ethicalfirewall":
                case "vw_configuration_advsetting_exceptions":
                case "vw_configuration_advsetting_externalservices":
                case "vw_configuration_advsetting_gax":
                case "vw_configuration_advsetting_groupware":
                case "vw_configuration_advsetting_ldap":
                case "vw_configuration_advsetting_messaging":
                case "vw_configuration_advsetting_networking":
                case "vw_configuration_advsetting_reports":
                case "vw_configuration_advsetting_rss":
                case "vw_configuration_advsetting_sa":
                case "vw_configuration_advsetting_securemessaging":
                case "vw_configuration_advsetting_speechtotext":
                case "vw_configuration_advsetting_srm":
                case "vw_configuration_advsetting_systemsetup":
                case "vw_configuration_advsetting_telephony":
                case "vw_configuration_advsetting_throttle":
                case "vw_configuration_advsetting_trap":
                case "vw_configuration_logmgr":
                case "vw_configurationvalue":
                    uniqueIndex.Add("FullName");
                    break;
                case "vw_currentprivileges":
                    uniqueIndex.Add("operationname");
                    uniqueIndex.Add("UserObjectID");
                    break;
                case "vw_dbinfo":
                    uniqueIndex.Add("name");
                    break;
                case "vw_feedercontactobjects":
                case "vw_feederlistobjects":
                case "vw_feederpartitionobjects":
                case "vw_feedersearchspaceobjects":
                case "vw_feederuserobjects":
                    uniqueIndex.Add("usn");
                    break;
                case "vw_ipaddressaccesslist_composite":
                    uniqueIndex.Add("smtpserverobjectid");
                    break;
                case "vw_licensecount":
                    uniqueIndex.Add("tagname");
                    break;
                case "vw_mailbox":
                case "vw_mailboxcos":
                    uniqueIndex.Add("MailboxID");
                    break;
                case "vw_mediaport_summarybyvmsserver":
                    uniqueIndex.Add("VMSServerObjectID");
                    break;
                case "vw_mediaport_usingmediaremoteservice":
                case "vw_mediaportconfigstate":
                    uniqueIndex.Add("MediaPortObjectID");
                    break;
                case "vw_mediaportgroup_resetrequest":
                    uniqueIndex.Add("MediaPortGroupObjectID");
                    break;
                case "vw_mediaswitch_portsanswerbyvmserver":
                case "vw_mediaswitch_portsmwibyvmserver":
                case "vm_mediaswitch_portsnotificationbyvmsserver":
                case "vm_mediaswitch_portstrapbyvmsserver":
                    uniqueIndex.Add("MediaSwitchObjectID");
                    break;
                case "vw_notificationallactivedevices":
                    uniqueIndex.Add("SubscriberObjectID");
                    uniqueIndex.Add("DeviceDisplayName");
                    break;
                case "vw_roleprivilegemap":
                    uniqueIndex.Add("Privilegeobjectid");
                    uniqueIndex.Add("RoleObjectID");
                    break;
                case "vw_smtpaddressdup":
                case "vw_smtpaddressunresolvable":
                    uniqueIndex.Add("smtpaddress");
                    break;
                case "vw_subscribercalendarcache":
                    uniqueIndex.Add("subscriberobjectid");
                    break;
                case "vw_subscriberdependency":
                    uniqueIndex.Add("DependentEntityObjectID");
                    uniqueIndex.Add("DependencyType");
                    break;
                case "vw_subscriberpolicy":
                    uniqueIndex.Add("Alias");
                    break;
                case "vw_dbspaces":
                    uniqueIndex.Add("name");
                    break;
                case "vw_tableinformation":
                case "vw_taskcontext":
                case "vw_taskdefinition":
                    uniqueIndex.Add("name");
                    break;
                case "vw_taskdefinitionresult_admin":
                    uniqueIndex.Add("taskResultObjectID");
                    break;
                case "vw_usermailboxmap":
                    uniqueIndex.Add("userObjectID");
                    break;
                case "vw_userprimarysmtpaddress":
                    uniqueIndex.Add("userObjectID");
                    break;
                // These three views add no column and return an empty list, instead of falling
                // through to the objectid default below.
                case "vw_directorystatus":
                    // do nothing
                    break;
                case "vw_subscriberexternalservicemap_nocos_mbxsynch":
                    // do nothing
                    break;
                case "vw_subscriberexternalservicemap_nocos_tts":
                    // do nothing
                    break;
                // Any other name, known or not, is treated as keyed by objectid.
                default:
                    uniqueIndex.Add("objectid");
                    break;
            }

            return uniqueIndex;
        }

        /// <summary>
        /// Closes the splash from any thread. A call from the worker task sees InvokeRequired and
        /// runs this method again through Invoke on the splash's UI thread, where it takes the
        /// Close branch. Invoke needs a window handle, which is why the background fill methods
        /// read _splashScreen.Handle before starting their task.
        /// </summary>
        void CloseSplash()
        {
            if (_splashScreen == null) return;
            if (_splashScreen.InvokeRequired)
            {
                _splashScreen.Invoke(new CloseSplashDelegate(CloseSplash));
                return;
            }
            _splashScreen.Close();
        }

        public bool ConnectionConversationNameExists(string pConversationName)
        {
            // The argument is lowered with ToLower and compared against fn_tolower of the column.
            // A null name throws at ToLower before any query runs. A failed count returns 0, which
            // also reads as false here.
            return GetCount("SELECT COUNT(*) FROM vw_Conversation WHERE fn_tolower(ConversationName)=?", pConversationName.ToLower()) > 0;
        }

        /// <summary>
        /// Refills a combo box with ConnectionObject items from a view, using columns aliased as
        /// ObjectID and DisplayName. Traced with view vw_X, display column Name, id column
        /// ObjectID, no where clause and pLocalOnly true, the text is 'SELECT ObjectID as ObjectID,
        /// Name as DisplayName FROM vw_X WHERE LocationObjectID=' followed by
        /// PrimaryLocationObjectId in quotes. The view, column and where texts are joined into the
        /// SQL as given, not bound.
        /// </summary>
        public void FillComboBoxWithObjects(ComboBox pComboBox, string pViewName, string pDisplayStringColumnName, string pUniqueIdColumnName, bool pLocalOnly = true, string pWhereClause = "", string pDefaultItemDescription = "", bool pLogWarningForNoData = true)
        {
            if (pComboBox == null)
            {
                if (Debugger.IsAttached) Debugger.Break();
                return;
            }
            pComboBox.Items.Clear();

            ConnectionObject conObj;
            // The default entry has an empty id and is added first, so it sits at index 0, and
            // GetIdFromCurrentComboBoxItem returns empty while it is selected.
            // pDefaultItemDescription must not be null, because its Length is read.
            if (pDefaultItemDescription.Length > 0)
            {
                conObj = new ConnectionObject(pDefaultItemDescription, "");
                pComboBox.Items.Add(conObj);
            }

            IfxDataReader rdr;
            string strQryStr = "SELECT " + pUniqueIdColumnName + " as ObjectID, " + pDisplayStringColumnName + " as DisplayName FROM " + pViewName;

            if (!string.IsNullOrEmpty(pWhereClause))
            {
                strQryStr = strQryStr + " WHERE " + pWhereClause;
            }



            // The location filter is joined with WHERE or AND depending on whether a where clause
            // was already added.
            if (pLocalOnly)
            {
                strQryStr = strQryStr + (string.IsNullOrEmpty(pWhereClause) ? " WHERE " : " AND ") + "LocationObjectID='" + PrimaryLocationObjectId + "'";
                
            }
           
            // FillDataReader returns the reader open and has already released the command
            // semaphore by the time the rows are read below.
            DbFetchResult scratch = FillDataReader(strQryStr, out rdr);
            if (!scratch.Successful)
            {
                Logger.Log("(error) Fetching data in FillComboBoxWithObjects on ConnectionADONETDatabaseFunctions with query=" + strQryStr + "\nError=" + scratch.ErrorDetails);
            }

            // Index 0 is selected only when at least one row came back. With a default entry and
            // rows, that selects the default entry, not the first row. When the query fails, the
            // reader is null and the box holds only the default entry, if there is one.
            if (rdr != null && rdr.Read())
            {
                do
                {
                    conObj = new ConnectionObject(rdr["DisplayName"].ToString(), rdr["ObjectID"].ToString());
                    pComboBox.Items.Add(conObj);
                } while (rdr.Read());
                pComboBox.SelectedIndex = 0;
            }
            else if (pLogWarningForNoData)
            {
                Logger.Log("(info) No objects found in FillComboBoxWithObjects on ConnectionADONETDatabaseFunctions using query=" + strQryStr);
            }

            if (rdr != null)
            {
                // The reader is closed here because FillDataReader hands it over open and leaves
                // closing to the caller.
                rdr.Close();
            }
        }

        /// <summary>
        /// Returns the id of the selected ConnectionObject. It returns empty when the box is null,
        /// has no items, has nothing selected, or the selected item is not a ConnectionObject. A
        /// call from a thread other than the box's UI thread, where InvokeRequired is true, also
        /// returns empty instead of marshalling the call.
        /// </summary>
        public static string GetIdFromCurrentComboBoxItem(ComboBox pComboBox)
        {
            if (pComboBox == null)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) NULL reference for ComboBox passed to GetIDFromCurrentComboBoxItem on ConnectionADONETDatabaseFunctions");

                return "";
            }

            if (pComboBox.InvokeRequired)
            {
                if (Debugger.IsAttached) Debugger.Break();
                return "";
            }
            if (pComboBox.Items.Count < 1) return "";

            var conObj = pComboBox.SelectedItem as ConnectionObject;
            if (conObj == null)
            {
                Logger.Log("(error) pulling ObjectId from the currently selected item from ComboBox: " + pComboBox.Name + " in GetIDFromCurrentComboBoxItem on ConnectionADONETDatabaseFunctions");

                return "";
            }
            return conObj.ObjectId;
        }

        /// <summary>
        /// Instance form of GetIdFromCurrentComboBoxItem with the same checks, log text and
        /// results.
        /// </summary>
        public string GetIdFromCurrentComboBoxItemInstance(ComboBox pComboBox)
        {
            if (pComboBox == null)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) NULL reference for ComboBox passed to GetIDFromCurrentComboBoxItem on ConnectionADONETDatabaseFunctions");

                return "";
            }

            if (pComboBox.InvokeRequired)
            {
                if (Debugger.IsAttached) Debugger.Break();
                return "";
            }
            if (pComboBox.Items.Count < 1) return "";

            var conObj = pComboBox.SelectedItem as ConnectionObject;
            if (conObj == null)
            {
                Logger.Log("(error) pulling ObjectId from the currently selected item from ComboBox: " + pComboBox.Name + " in GetIDFromCurrentComboBoxItem on ConnectionADONETDatabaseFunctions");

                return "";
            }
            return conObj.ObjectId;
        }

        /// <summary>
        /// Scans the items in order and selects the first ConnectionObject whose id equals
        /// pUniqueId under an ordinal, case-sensitive compare, then returns true. An empty
        /// pUniqueId selects the default entry added by FillComboBoxWithObjects, whose id is empty.
        /// A null pUniqueId or an id that matches no item returns false and leaves the selection as
        /// it was.
        /// </summary>
        public static bool SetSelectedComboBoxItemById(ComboBox pComboBox, string pUniqueId)
        {
            if (pComboBox == null)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) NULL reference for ComboBox passed to SetSelectedComboBoxItemById on ConnectionADONETDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if (pComboBox.Items.Count < 1)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) Empty ComboBox passed to SetSelectedComboBoxItemById on ConnectionADONETDatabaseFunctions", true, true, false, false, true);
                return false;
            }


            foreach (var item in pComboBox.Items)
            {
                var conObj = item as ConnectionObject;
                if (conObj != null && conObj.ObjectId.Equals(pUniqueId))
                {
                    pComboBox.SelectedItem = item;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds an item by id the same way as SetSelectedComboBoxItemById, but returns its display
        /// text through ToString and leaves the selection alone. It returns empty when no item
        /// matches or the box is null or empty.
        /// </summary>
        public static string GetComboBoxDisplayNameByItemId(ComboBox pComboBox, string pUniqueId)
        {
            if (pComboBox == null)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) NULL reference for ComboBox passed to GetComboBoxDisplayNameByItemId on ConnectionADONETDatabaseFunctions", true, true, false, false, true);
                return "";
            }
            if (pComboBox.Items.Count < 1)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) Empty ComboBox passed to GetComboBoxDisplayNameByItemId on ConnectionADONETDatabaseFunctions", true, true, false, false, true);
                return "";
            }

            foreach (var item in pComboBox.Items)
            {
                var conObj = item as ConnectionObject;
                if (conObj != null && conObj.ObjectId.Equals(pUniqueId))
                {
                    return conObj.ToString();
                }
            }

            return "";
        }

        /// <summary>
        /// Starts a stored procedure call. It reopens the connection if needed, then waits up to
        /// LockWaitTimeMs for the static build semaphore and keeps holding it after returning true.
        /// The caller must therefore finish with ExecuteProc, GetProcString or ClearProcMonitor, or
        /// every later StartNewCommand in the process waits out the timeout and returns false. An
        /// empty procedure name returns false before any lock is taken.
        /// </summary>
        public bool StartNewCommand(string pProcedureName, bool pIncludeAuditInfo = true)
        {
            Logger.Log("[debug] enter StartNewCommand", true, true, false, true);
            if (string.IsNullOrEmpty(pProcedureName))
            {
                Logger.Log("(error) empty procedure name passed to StartNewCommand on ConnectionADONETDatabaseFunctions");
                return false;
            }
            if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
            {
                if (!CycleDatabaseConnection())
                {
                    Logger.Log("(error) IfxConnection is not active or attached in StartNewCommand on ConnectionADONETDatabaseFunctions");
                    return false;
                }
            }
            if (!_procBuildPool.Wait(LockWaitTimeMs))
            {
                if (Debugger.IsAttached) Debugger.Break();

                Logger.Log("(error) Could not get lock to db access in StartNewCommand");
                Logger.Log("** Proc Monitor lock=" + _procBuildPool.CurrentCount + " **");
                return false;
            }

            Logger.Log("** Proc Monitor lock=" + _procBuildPool.CurrentCount + " **", true, true, false, true);

            // The trailing space after the parenthesis matters. With no parameters, ExecuteProc
            // removes that space instead of a comma, giving 'execute procedure name ()'.
            _commandString = "execute procedure " + pProcedureName.Trim() + " ( ";

            if (pIncludeAuditInfo)
            {
                // Both audit values use VarChar, so they take the default branch of the string
                // overload: the value passed through QuerySafe, in quotes, with no cast.
                AddCommandParam("pAuditAlias", IfxType.VarChar, _netAdoLogin, false, true);
                AddCommandParam("pAuditComponent", IfxType.VarChar, Logger.ApplicationName, false, true);
            }


            return true;
        }

        /// <summary>
        /// Appends one 'name=value,' pair for a string value, written according to pIfxType,
        /// straight into the SQL text rather than as a bound parameter. Empty names and null values
        /// are logged and skipped. An empty value is skipped when pAddOnlyIfNonEmpty is true, which
        /// is the default. Requires a prior StartNewCommand, since _commandString is searched for
        /// duplicates.
        /// </summary>
        public void AddCommandParam(string pParamName, IfxType pIfxType, string pValue, bool pAddOnlyIfNonZero = false, bool pAddOnlyIfNonEmpty = true)
        {
            if (string.IsNullOrEmpty(pParamName))
            {
                Logger.Log("(error) empty pParamName passed to AddCommandParam in ConnectionADONETDatabaseFunctions");
                return;
            }

            if (pValue == null)
            {
                Logger.Log("(error) null value passed to AddCommandParam for param name=" + pParamName);
                return;
            }

            if (string.IsNullOrEmpty(pValue) & pAddOnlyIfNonEmpty)
            {
                Logger.Log("[debug] empty pValue passed to AddCommandParam in ConnectionADONETDatabaseFunctions", true, true, false, true);
                return;
            }

            // The duplicate test is a substring search, so it also fires when an earlier name ends
            // with this one, such as pId= inside pParentId=. Either way it only warns; the pair is
            // still appended.
            if (_commandString.Contains(pParamName + @"="))
            {
                Logger.Log("(warning) duplicate parameter may be included:" + pParamName + "=" + pValue + ", in full command= " + _commandString);
                if (Debugger.IsAttached) Debugger.Break();
            }

            // 'NULL' in any letter case writes a bare NULL, cast to lvarchar for the two character
            // types so the procedure receives a typed null.
            if (@"NULL".Equals(pValue, StringComparison.OrdinalIgnoreCase))
            {
                if (pIfxType == IfxType.LVarChar || pIfxType == IfxType.NVarChar)
                {
                    _commandString += pParamName + @"=NULL::lvarchar,";
                    return;
                }

                _commandString += pParamName + @"=NULL,";
                return;
            }

            // Character types are passed through StringExtensions.QuerySafe, quoted, and cast to
            // lvarchar, because the value becomes part of the statement text.
            switch (pIfxType)
            {
                case IfxType.NVarChar:
                case IfxType.LVarChar:
                    var safeValue = StringExtensions.QuerySafe(pValue);
                    _commandString += pParamName + @"='" + safeValue + @"'::lvarchar,";

                    break;

                // Boolean text: '1', 'true' and 'True' give 1, and 'false' gives 0. Anything
                // bool.TryParse rejects, such as 'yes' or '2', also gives 0, with no log entry.
                case IfxType.Boolean:
                    if (pValue.Equals("1"))
                    {
                        _commandString += pParamName + @"=1,";
                        break;
                    }

                    bool boolValue;
                    if (Boolean.TryParse(pValue, out boolValue))
                    {
                        if (boolValue)
                        {
                            _commandString += pParamName + @"=1,";
                            return;
                        }

                        _commandString += pParamName + @"=0,";
                        return;
                    }

                    _commandString += pParamName + @"=0,";

                    break;

                // Parsable dates are rewritten in the fixed year-month-day 24-hour pattern and
                // cast to datetime year to fraction. Text DateTime.TryParse cannot read is logged
                // and no pair is appended, so the procedure gets no value under that name.
                case IfxType.DateTime: //date time
                    DateTime tempDate;
                    if (DateTime.TryParse(pValue, out tempDate))
                    {
                        safeValue = string.Format("{0:yyyy-MM-dd HH:mm:ss}", tempDate);
                        _commandString += pParamName + @"='" + safeValue + @"'::datetime year to fraction,";
                        break;
                    }

                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(error) parsing date value in AddCommandParam string version:" + pValue);


                    break;

                // Integer text is trimmed and must parse as int. '0' is skipped when
                // pAddOnlyIfNonZero is set. A value outside the int range, even for BigInt, fails
                // the parse and is logged without being appended. The trimmed text is written, not
                // the parsed number, so '007' goes in as 007.
                case IfxType.SmallInt:
                case IfxType.Integer:
                case IfxType.BigInt:
                    int tempInt;
                    if (int.TryParse(pValue.Trim(), out tempInt))
                    {
                        if (pAddOnlyIfNonZero && tempInt == 0) return;

                        _commandString += pParamName + @"=" + pValue.Trim() + @",";
                        break;
                    }

                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(error) Invalid integer value passed into AddCommandParam - strValue=" + pValue + ", Param name=" + pParamName);
                    break;

                // Other types are passed through QuerySafe and quoted without a cast. An empty
                // value reaches this branch only when pAddOnlyIfNonEmpty is false, and the length
                // check then leaves it out anyway.
                default:
                    safeValue = StringExtensions.QuerySafe(pValue);
                    if (pValue.Length > 0)
                    {
                        _commandString += pParamName + @"='" + safeValue + @"',";
                    }

                    break;
            }
        }

        /// <summary>
        /// Int overload: skips zero when asked, then widens the value to long and hands it to the
        /// long overload with that overload's own zero check turned off.
        /// </summary>
        public void AddCommandParam(string pParamName, IfxType pIfxType, int pValue, bool pAddOnlyIfNonZero = false)
        {
            if (string.IsNullOrEmpty(pParamName))
            {
                Logger.Log("(error) empty pParamName passed to AddCommandParam integer type in ConnectionADONETDatabaseFunctions");
                return;
            }

            if (pAddOnlyIfNonZero && pValue == 0)
            {
                return;
            }
            AddCommandParam(pParamName, pIfxType, (long)pValue, false);
        }

        /// <summary>
        /// Threshold overload: a value below pAddOnlyIfGreaterThanOrEqualTo is dropped without a
        /// log entry. With a threshold of 1, a value of 5 is appended, while 0 and -3 are not.
        /// </summary>
        public void AddCommandParam(string pParamName, IfxType pIfxType, long pValue, int pAddOnlyIfGreaterThanOrEqualTo)
        {
            if (string.IsNullOrEmpty(pParamName))
            {
                Logger.Log("(error) empty pParamName passed to AddCommandParam integer type in ConnectionADONETDatabaseFunctions");
                return;
            }

            if (pValue < pAddOnlyIfGreaterThanOrEqualTo)
            {
                return;
            }
            AddCommandParam(pParamName, pIfxType, pValue, false);
        }




        /// <summary>
        /// Bool overload: writes 1 or 0 for the three integer types and Boolean. Any other type
        /// breaks into an attached debugger, is logged, and adds nothing.
        /// </summary>
        public void AddCommandParam(string pParamName, IfxType pIfxType, bool pValue)
        {
            if (string.IsNullOrEmpty(pParamName))
            {
                Logger.Log("(error) empty pParamName passed to AddCommandParam bolean type in ConnectionADONETDatabaseFunctions");
                return;
            }

            switch (pIfxType)
            {
                case IfxType.SmallInt:
                case IfxType.Integer:
                case IfxType.BigInt:
                case IfxType.Boolean:
                    if (pValue)
                    {
                        _commandString += pParamName + @"=1,";
                        break;
                    }

                    _commandString += pParamName + @"=0,";

                    break;

                default:
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(error) invalid DBType passed to AddcommandParam for boolean value on ConnectionADONetDatabaseFunctions.cs:" + pIfxType);
                    break;
            }
        }

        /// <summary>
        /// Long overload: SmallInt, Integer, Int8 and BigInt write the number as it is. Boolean
        /// writes 0 for zero and 1 for any other value, so 5 and -1 both become 1. Other types are
        /// logged and dropped.
        /// </summary>
        public void AddCommandParam(string pParamName, IfxType pIfxType, long pValue, bool pAddOnlyIfNonZero = false)
        {
            if (string.IsNullOrEmpty(pParamName))
            {
                Logger.Log("(error) empty pParamName passed to AddCommandParam long type in ConnectionADONETDatabaseFunctions");
                return;
            }

            if (pAddOnlyIfNonZero && pValue == 0)
            {
                return;
            }

            switch (pIfxType)
            {
                case IfxType.SmallInt:
                case IfxType.Integer:
                case IfxType.Int8:
                case IfxType.BigInt:
                    _commandString += pParamName + @"=" + pValue + @",";
                    break;

                case IfxType.Boolean:
                    if (pValue == 0)
                    {
                        _commandString += pParamName + @"=0,";
                        break;
                    }

                    _commandString += pParamName + @"=1,";

                    break;
                default:
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(error) invalid DBType passed to AddcommandParam for integer value on ConnectionADONetDatabaseFunctions.cs:" + pIfxType);
                    break;
            }
        }

        /// <summary>
        /// DateTime overload: accepts only IfxType.DateTime and writes the value in the same
        /// pattern and cast as the string overload. Any other type is logged and dropped.
        /// </summary>
        public void AddCommandParam(string pParamName, IfxType pIfxType, DateTime pValue)
        {
            if (string.IsNullOrEmpty(pParamName))
            {
                Logger.Log("(error) empty pParamName passed to AddCommandParam Date type in ConnectionADONETDatabaseFunctions");
                return;
            }

            if (pIfxType != IfxType.DateTime)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) invalid IfxType value passed to AddcommandParam for DateTime value on ConnectionADONetDatabaseFunctions.cs:" + pIfxType);

                return;
            }

            var safeValue = string.Format("{0:yyyy-MM-dd HH:mm:ss}", pValue);
            _commandString += pParamName + @"='" + safeValue + @"'::datetime year to fraction,";
        }

        public DbFetchResult ExecuteProc()
        {
            // Drops the last character, either the comma after the final pair or the space after
            // '(' when nothing was added, then adds ')'. So 'execute procedure p ( a=1,' becomes
            // 'execute procedure p ( a=1)'. The statement is then run with no result expected, and
            // CallStoredProcNoRet releases both semaphores.
            _commandString = _commandString.Remove(_commandString.Length - 1);
            _commandString += ")";

            return CallStoredProcNoRet(_commandString);
        }

        /// <param name="pIgnoreReturnValue">do not log an error if the procedure does not return a aobject id (this gets around reentrancy problems withsome procedures)</param>
        public DbFetchResult ExecuteProc(out string pObjectIdReturn, string pObjectIdColumnName = "", bool pIgnoreReturnValue = false)
        {
            // Closes the text in the same way as the other ExecuteProc, but runs it as a reader.
            // The first column of the first row, or the column named by pObjectIdColumnName, comes
            // back through pObjectIdReturn.
            _commandString = _commandString.Remove(_commandString.Length - 1);
            _commandString += ")";

            return CallStoredProc(_commandString, out pObjectIdReturn, pObjectIdColumnName, pIgnoreReturnValue);
        }

        /// <summary>
        /// Runs finished procedure text on _command under the command semaphore and reads one value
        /// back. The out value starts empty and stays empty on any failure. The finally blocks
        /// release both semaphores, so the build slot from StartNewCommand is given back even when
        /// execution fails. Exceptions inside the inner try fall into its empty catch, so the
        /// result keeps the Successful and ErrorDetails values set before the throw.
        /// </summary>
        private DbFetchResult CallStoredProc(string pExecuteString, out string pObjectIdReturn, string pObjectIdColumnName = "", bool pIgnoreReturnValue = false)
        {
            IfxDataReader dataReader = null;

            DbFetchResult scratch = new DbFetchResult();

            pObjectIdReturn = "";

            Logger.Log("[debug] Entering CallStoredProc in ConnectionADONETDatabaseFunctions, pExecuteString=:" + pExecuteString, true, false, true, true);
            scratch.Successful = true;
            scratch.ErrorDetails = "";

            try
            {
                if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
                {
                    if (Debugger.IsAttached) Debugger.Break();

                    if (!CycleDatabaseConnection())
                    {
                        scratch.ErrorDetails = "ODBC Connection to server is closed.";
                        scratch.Successful = false;
                        Logger.Log("(error) IfxConnection is not open in CallStoredProc");
                        return scratch;
                    }
                }

                if (string.IsNullOrEmpty(pExecuteString))
                {
                    scratch.ErrorDetails = "(error) invalid executeString value passed into CallSToredPRoc on ConnectionODBCDatabseFunctions: empty string";
                    scratch.Successful = false;
                    return scratch;
                }

                // A timeout returns before the inner try, but the return still passes through the
                // outer finally, which releases the build semaphore.
                if (!_procCommandPool.Wait(LockWaitTimeMs))
                {
                    Logger.Log("(error) Could not get lock to db access in CallStoredProc");
                    scratch.Successful = false;

                    scratch.ErrorDetails = "Could not get lock for db access";
                    Logger.Log("** Proc Monitor lock=" + _procCommandPool.CurrentCount + " **");
                    return scratch;
                }

                Logger.Log("** Proc Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);

                try
                {
                    // The shared command is reset under the lock so that text and parameters from
                    // another method's statement cannot carry into this one.
                    _command.Parameters.Clear();
                    _command.Connection = _iFxConnection;
                    _command.CommandType = CommandType.Text;
                    _command.CommandText = pExecuteString;

                    try
                    {
                        // SingleRow tells the provider that only the first row is wanted, which
                        // matches the single value read below.
                        dataReader = _command.ExecuteReader(CommandBehavior.SingleRow);
                        Logger.Log("[debug] command execution complete", true, false, false, true);
                    }
                    catch (Exception e)
                    {
                        // A credential-history rejection is recorded without reconnecting. No
                        // reader was produced, so execution continues to the null-reader check.
                        // Any other error closes the reader if one exists, reopens the connection
                        // and returns at once.
                        if (e.Message.Contains("The credential matches a previous credential"))
                        {
                            scratch.Successful = false;
                            scratch.ErrorDetails = "(warning) the PIN for the subscriber password matches a previous PIN for this user - the authentication rules do not allow for this, PIN has not been reset.  Informix return=" + e.Message;
                            scratch.SqlQuery = GetFullSQLQueryWithParams(pExecuteString, _command, "    ");
                        }
                        else
                        {
                            if (Debugger.IsAttached) Debugger.Break();
                            scratch.Successful = false;
                            scratch.ErrorDetails = "CallStoredProc on ConnectionADONETDatabaseFunctions returned error on execute: \n" + e.Message;
                            scratch.SqlQuery = GetFullSQLQueryWithParams(pExecuteString, _command, "    ");
                            Logger.Log("(error) " + scratch.ErrorDetails);

                            if (dataReader != null)
                                dataReader.Close();

                            CycleDatabaseConnection();
                            return scratch;
                        }
                    }


                    if (dataReader == null)
                    {
                        if (Debugger.IsAttached) Debugger.Break();

                        scratch.Successful = false;
                        scratch.ErrorDetails = "No ObjectID returned in CallStoredProc on ConnectionADONETDatabaseFunctions";
                        scratch.SqlQuery = GetFullSQLQueryWithParams(pExecuteString, _command, "    ");
                        Logger.Log("(error) " + scratch.ErrorDetails);
                        return scratch;
                    }


                    if (scratch.Successful == false)
                    {
                        dataReader.Close();
                        return scratch;
                    }

                    try
                    {
                        // Successful takes Read's result, so an empty result set marks the call as
                        // failed. The column read that follows then has no current row.
                        scratch.Successful = dataReader.Read();
                    }
                    catch (Exception e)
                    {
                        // With pIgnoreReturnValue true, a throwing Read leaves Successful at its
                        // earlier true value, so the call reports success with an empty id.
                        if (!pIgnoreReturnValue) //some procedures return more that one ID, so we want to ignore failures here, but not in the sql above
                        {
                            scratch.Successful = false;
                            scratch.ErrorDetails = "Stored Procedure raised an error enumerating return values: " + e.Message;
                            scratch.SqlQuery = GetFullSQLQueryWithParams(pExecuteString, _command, "    ");
                        }

                        dataReader.Close();
                        return scratch;
                    }

                    // Without a column name, the first column is used. With one, the column is
                    // read by name, and an exception there ends in the empty catch below, leaving
                    // the id empty and Successful as Read set it.
                    if (pObjectIdColumnName.Length == 0)
                    {
                        try
                        {
                            pObjectIdReturn = dataReader[0].ToString();

                        }
                        catch (Exception e)
                        {
                            scratch.Successful = false;
                            scratch.ErrorDetails = "(error) in CallStoredProc fetching return value from stored procedure: " + e.Message;
                            scratch.SqlQuery = GetFullSQLQueryWithParams(pExecuteString, _command, "    ");
                            Logger.Log(scratch.ErrorDetails);
                        }
                    }
                    else
                    {
                        pObjectIdReturn = dataReader[pObjectIdColumnName].ToString();
                    }

                    dataReader.Close();
                }
                catch
                {}
                finally
                {

                    // The CurrentCount checks keep a release from lifting either semaphore above
                    // its maximum of 1. A count of 1 means the slot is already free.
                    if (_procCommandPool.CurrentCount != 1)
                    {
                        _procCommandPool.Release();
                    }
                    if (_procBuildPool.CurrentCount != 1)
                    {
                        _procBuildPool.Release();

                    }

                    Logger.Log("** Proc Command Pool Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);

                }


            }
            catch
            {
                
            }
            finally
            {
                // Runs on every exit, including the early returns for a closed connection or empty
                // text that never reach the inner finally, so the build slot from StartNewCommand
                // is given back on those paths too. Release errors are logged rather than thrown.
                try
                {
                    if (_procBuildPool.CurrentCount != 1)
                    {
                        _procBuildPool.Release();

                    }
                    Logger.Log("** Proc Build Pool Monitor lock=" + _procBuildPool.CurrentCount + " **", true, true, false, true);
                }
                catch (Exception e)
                {
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(error) releasing _lockProcBuildObject in CallStoredProc:" + e);
                }
            }
            return scratch;
        }

        /// <summary>
        /// Recovery step: frees whichever semaphore currently has a count of 0, whoever took it.
        /// Errors from Release go to the console and break into an attached debugger.
        /// </summary>
        public void ClearProcMonitor(int pCount = 1)
        {
            Logger.Log("[debug] enter ClearProcMonitor, lock count=" + _procBuildPool.CurrentCount, true, true, false, true);
            try
            {
                if (_procBuildPool.CurrentCount == 0)
                {
                    _procBuildPool.Release();
                }
                if (_procCommandPool.CurrentCount == 0)
                {
                    _procCommandPool.Release();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                if (Debugger.IsAttached) Debugger.Break();
            }

            Logger.Log("** Proc Monitor lock=" + _procBuildPool.CurrentCount + " **", true, true, false, true);
        }

        /// <summary>
        /// Closes the procedure text like ExecuteProc and returns it without running it, then
        /// releases the build semaphore taken by StartNewCommand. Empty text breaks into an
        /// attached debugger and returns empty, leaving the semaphore as it is.
        /// </summary>
        public string GetProcString()
        {
            Logger.Log("[debug] enter GetProcString", true, true, false, true);

            if (string.IsNullOrEmpty(_commandString))
            {
                if (Debugger.IsAttached) Debugger.Break();
                return "";
            }

            _commandString = _commandString.Remove(_commandString.Length - 1);
            _commandString += ")";

            try
            {
                if (_procBuildPool.CurrentCount != 1)
                {
                    _procBuildPool.Release();

                }
                Logger.Log("** Proc Monitor lock=" + _procBuildPool.CurrentCount + " **", true, true, false, true);
            }
            catch (Exception e)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) releasing _lockProcBuildObject in GetProcString:" + e);
            }
            return _commandString;
        }



        /// <summary>
        /// Runs finished procedure text with ExecuteNonQuery under the command semaphore and
        /// reports only success or failure. An execution error stores the message and the
        /// diagnostic query and reopens the connection; no exception reaches the caller. The
        /// finally blocks release both semaphores as in CallStoredProc.
        /// </summary>
        private DbFetchResult CallStoredProcNoRet(string pExecuteString)
        {
            DbFetchResult scratch = new DbFetchResult();

            Logger.Log("[debug] Entering CallStoredProcNoRet in ConnectionADONETDatabaseFunctions, pExecuteString=:" + pExecuteString, true, false, true, true);
            scratch.Successful = true;
            scratch.ErrorDetails = "";


            try
            {
                if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
                {
                    if (Debugger.IsAttached) Debugger.Break();

                    if (!CycleDatabaseConnection())
                    {
                        scratch.ErrorDetails = "ODBC connection to server is closed.";
                        scratch.Successful = false;
                        Logger.Log("(error) IfxConnection is not open in CallSToredProc_NoRet");
                        return scratch;
                    }
                }





                // Checked after the reconnect attempt. An empty text returns here, and the outer
                // finally still frees the build slot.
                if (string.IsNullOrEmpty(pExecuteString))
                {
                    scratch.ErrorDetails = "(error) invalid executeString value passed into CallSToredPRoc_NoRet";
                    scratch.Successful = false;
                    return scratch;
                }

                // safety check for reentrancy - try to get the lock.


                if (!_procCommandPool.Wait(LockWaitTimeMs))
                {
                    Logger.Log("(error) Could not get lock to db access in CallStoredProcNoRet");

                    scratch.ErrorDetails = "Could not get lock for db access";
                    Logger.Log("** Proc Monitor lock=" + _procCommandPool.CurrentCount + " **");
                    return scratch;
                }

                Logger.Log("** Proc Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);

                // The command is reset while the semaphore is held, so another thread's text and
                // parameters cannot leak into this statement.
                _command.Parameters.Clear();
                _command.Connection = _iFxConnection;
                _command.CommandType = CommandType.Text;
                _command.CommandText = pExecuteString;

                try
                {
                    try
                    {
                        _command.ExecuteNonQuery();
                        Logger.Log("[debug] command execution complete", true, false, false, true);
                    }
                    catch (Exception e)
                    {
                        scratch.ErrorDetails = "(error) StoredProc returned error on execute: " + e.Message;
                        scratch.Successful = false;
                        scratch.SqlQuery = GetFullSQLQueryWithParams(pExecuteString, _command, "    ");
                        CycleDatabaseConnection();
                    }
                }
                finally
                {
                    if (_procBuildPool.CurrentCount != 1)
                    {
                        _procBuildPool.Release();

                    }
                    if (_procCommandPool.CurrentCount != 1)
                    {
                        _procCommandPool.Release();
                    }
                    Logger.Log("** Proc Monitor lock=" + _procBuildPool.CurrentCount + " **", true, true, false, true);
                }
            }
            catch
            {
                
            }
            finally
            {
                try
                {
                    if (_procBuildPool.CurrentCount != 1)
                    {
                        _procBuildPool.Release();

                    }
                    Logger.Log("** Proc Monitor lock=" + _procBuildPool.CurrentCount + " **", true, true, false, true);
                }
                catch (Exception e)
                {
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(error) releasing _lockProcBuildObject in CallSToredProcnoRet:" + e);
                }
            }
            return scratch;
        }

        /// <summary>
        /// Returns the first column of the first row as text, or pNoDataReturnString when there is
        /// no row or the query throws. If the connection cannot be reopened it returns empty
        /// instead. It uses its own command from CreateCommand and does not take the command
        /// semaphore. A database null becomes an empty string through ToString. Errors are logged
        /// unless pSuppressErrorOnNoData is set, and only for the no-row case.
        /// </summary>
        public string GetSingleValueFromQuery(string pQueryString, bool pSuppressErrorOnNoData = false, string pNoDataReturnString = "", params Object[] pParams)
        {
            IfxDataReader dataReader = null;
            Logger.Log(string.Format("[debug] GetSingleValueFromQuery server=[{0}] param pQueryString={1}", _serverName, pQueryString), true, false, true, true);


            if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached) Debugger.Break();

                if (!CycleDatabaseConnection())
                {
                    Logger.Log("(error) IfxConnection is not open in GetSingleValueFromQuery");
                    return "";
                }
            }

            using (var command = _iFxConnection.CreateCommand())
            {
                command.Parameters.Clear();
                command.CommandType = CommandType.Text;
                command.Connection = _iFxConnection;
                command.CommandText = pQueryString;


                
                
                // Each value binds to the next ? marker as an unnamed NVarChar parameter, so
                // pParams must follow the order of the markers in the text.
                foreach (var param in pParams)
                {
                    var fxParam = new IBM.Data.Informix.IfxParameter("",IfxType.NVarChar);
                    fxParam.Value = param;
                    command.Parameters.Add(fxParam);

                }

                // A failed execute leaves dataReader null after reopening the connection, so the
                // no-row branch below then supplies the fallback value.
                try
                {
                    dataReader = command.ExecuteReader();
                }
                catch (InvalidOperationException e)
                {
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(error) InvalidOperationException in GetSingleValueFromQuery on ConnectionADONETDatabaseFunctions:" + e.Message);
                    CycleDatabaseConnection();
                }
                catch (Exception e)
                {
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(error) in GetSingleValueFromQuery on ConnectionADONETDatabaseFunctions:" + e.Message);
                    CycleDatabaseConnection();
                }

                string returnVal;
                // HasRows is tested before Read, so an empty result takes the fallback without a
                // read. A true Read leaves the reader on the first row, whose first column is
                // returned.
                if (dataReader == null || !dataReader.HasRows || !dataReader.Read())
                {
                    if (!pSuppressErrorOnNoData)
                    {

                        if (Debugger.IsAttached) Debugger.Break();


                        Logger.Log("(error) Query returned no rows in GetSingleValueFromQuery on ConnectionADONETDatabaseFunctions:" +
                                    pQueryString);
                    }

                    returnVal = pNoDataReturnString;

                }
                else
                {

                    returnVal = dataReader[0].ToString();

                }

                if (dataReader != null) dataReader.Close();
                return returnVal;
            }
        }

        /// <summary>
        /// Collects every MailDatabase value from vw_MailboxStoreMap in the order read. A failed
        /// query or an empty result is logged and returns an empty list, never null.
        /// </summary>
        public List<string> GetMailstoresList()
        {
            var returnList = new List<string>();

            IfxDataReader rdr;
            var result = FillDataReader(@"SELECT MailDatabase FROM vw_MailboxStoreMap", out rdr);

            if (!result.Successful)
            {
                Logger.Log("(error) fetching MailDatabse values from vw_MailboxStoreMap in GetMailstoresList on ConnectionADONETDatabaseFunctions:" + result.ErrorDetails);
                if (rdr != null) rdr.Close();
                return returnList;
            }

            // The first Read both detects an empty result and moves to the first row, so the
            // do-while adds that row before moving on.
            if (!rdr.Read())
            {
                Logger.Log("(error) No mailstores found in GetMailstoresList on ConnectionADONETDatabaseFunctions");
                rdr.Close();
                return returnList;
            }

            do
            {
                returnList.Add(rdr[0].ToString());
            } while (rdr.Read());

            rdr.Close();

            return returnList;
        }

        /// <summary>
        /// Finds the access id with IDIndex 0 whose parent is the given object in any of four
        /// parent columns. The same id fills all four ? markers in order, and a null id is bound as
        /// empty. A failed query logs a warning and gives empty; no row also gives empty.
        /// </summary>
        public string GetPrimaryDtmfAccessId(string pParentObjectId)
        {
            string scratch = "";

            if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached) Debugger.Break();
                if (!CycleDatabaseConnection())
                {
                    Logger.Log("(error) IfxConnection is not open in GetPrimaryDTMFAccessID");
                    return "";
                }
            }

            DataTable dt;
            string strQueryStr = @"SELECT DTMFAccessID FROM vw_DTMFAccessID WHERE (Parent_ContactObjectID=? OR Parent_DistributionListObjectID=? OR Parent_GlobalUserObjectID=? OR Parent_HandlerObjectID=?) AND IDIndex=0";
            var parentObjectId = pParentObjectId ?? "";

            var result = FillDataTableBlocking(strQueryStr, out dt, false, parentObjectId, parentObjectId, parentObjectId, parentObjectId);

            if (!result.Successful)
            {
                Logger.Log("(warning) error finding Primary DTMFAccessId using ParentObjectID=" + pParentObjectId + " in GetPRimaryDTMFAccessID on ConnectionADONETDatabaseFunctions:" + result);
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    scratch = dt.Rows[0][0].ToString();
                }
            }

            return scratch;
        }

        /// <summary>
        /// Reads the first alias tied to the object as a global user or as a contact; the id is
        /// bound to both markers. A failed query is logged and breaks into an attached debugger,
        /// and both failure and no row return empty.
        /// </summary>
        public string GetAliasOfObject(string pObjectId)
        {
            string SingleValueScratch = "";

            if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached) Debugger.Break();
                if (!CycleDatabaseConnection())
                {
                    Logger.Log("(error) IfxConnection is not open in GetAliasOfObject");
                    return "";
                }
            }

            DataTable dtblTemp;

            var result = FillDataTableBlocking("SELECT Alias from vw_Alias WHERE Object_GlobalUserObjectID=? or Object_ContactObjectId=?", out dtblTemp, false, pObjectId,pObjectId);

            if (!result.Successful)
            {
                Logger.Log("(error) in GetAliasOfObject in ConnectionADONETDatabaseFunctions:" + result);
                if (Debugger.IsAttached) Debugger.Break();
            }
            else
            {

                if (dtblTemp.Rows.Count > 0)
                {
                    SingleValueScratch = dtblTemp.Rows[0][0].ToString();
                }
            }

            return SingleValueScratch;
        }


        /// <summary>
        /// Runs a scalar query under the command semaphore and parses the result as int. A COUNT(*)
        /// of 7 gives 7. Text that does not parse gives 0 through TryParse, with a warning. A null
        /// scalar fails at ToString and lands in the general catch, which reopens the connection
        /// and gives 0. A return of 0 therefore covers both a real zero and a failure.
        /// </summary>
        public int GetCount(string pCountQueryString, params Object[] pParams)
        {
            int returnValue;

            Logger.Log(string.Format("[debug] GetCount server=[{0}] param pCountQueryString={1}", _serverName, pCountQueryString), true, false, true, true);


            if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached) Debugger.Break();
                if (!CycleDatabaseConnection())
                {
                    Logger.Log("(error) IfxConnection is not open in GetCount");
                    return 0;
                }
            }

            // A timeout returns before _command is touched, so no release is needed on that path.
            if (!_procCommandPool.Wait(LockWaitTimeMs))
            {
                Logger.Log("(error) Could not get lock to db access in GetCount");
                return 0;
            }
            Logger.Log("** Command Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);
            _command.Parameters.Clear();
            _command.CommandType = CommandType.Text;
            _command.Connection = _iFxConnection;


            _command.CommandText = pCountQueryString;

            foreach(object param in pParams)
            {
                var fxParam = new IBM.Data.Informix.IfxParameter("", IfxType.NVarChar);
                fxParam.Value = param;
                _command.Parameters.Add(fxParam);

            }

            try
            {
                var scratch = _command.ExecuteScalar();

                if (!int.TryParse(scratch.ToString(), out returnValue))
                {
                    Logger.Log("(warning) could not cast value to int in GetCount on ConnectionADODbDatabaseFunctions:" + scratch);
                }
            }
            catch (InvalidCastException e)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) casing value in GetCount on ConnectionOBECDatabaseFunctions:" + e.Message);
                returnValue = 0;
            }
            catch (Exception e)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) in GetCount on ConnectionOBECDatabaseFunctions:" + e.Message);
                CycleDatabaseConnection();
                returnValue = 0;
            }
            finally
            {
                if (_procCommandPool.CurrentCount != 1)
                {
                    _procCommandPool.Release();

                }
                Logger.Log("** Command Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);

            }

            return returnValue;
        }

        /// <summary>
        /// Runs a statement through ExecuteReader and closes the reader at once, discarding any
        /// rows. True means the statement did not throw. The parameters bind like GetCount's, and
        /// the semaphore is released in finally on both outcomes.
        /// </summary>
        public bool ExecuteQuery(string pQueryString, params Object[] pParams)
        {
            Logger.Log(string.Format("[debug] ExecuteQuery server=[{0}] param pQueryString={1}", _serverName, pQueryString), true, false, true, true);
            if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
            {
                if (!CycleDatabaseConnection())
                {
                    Logger.Log("(error) IfxConnection is not open in ExecuteQuery");
                    return false;
                }
            }


            if (!_procCommandPool.Wait(LockWaitTimeMs))
            {
                Logger.Log("(error) Could not get lock to db access in ExecuteQuery");
                return false;
            }
            Logger.Log("** Command Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);
            _command.Parameters.Clear();
            _command.CommandType = CommandType.Text;
            _command.Connection = _iFxConnection;
            _command.CommandText = pQueryString;

            foreach (object param in pParams)
            {
                var fxParam = new IBM.Data.Informix.IfxParameter("", IfxType.NVarChar);
                fxParam.Value = param;
                _command.Parameters.Add(fxParam);

            }

            try
            {
                _command.ExecuteReader()?.Close();
            }
            catch (Exception e)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) in ExecuteQuery on ConnectionOBECDatabaseFunctions:" + e.Message);
                CycleDatabaseConnection();
                return false;
            }
            finally
            {
                if (_procCommandPool.CurrentCount != 1)
                {
                    _procCommandPool.Release();

                }
                Logger.Log("** Command Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);

            }

            return true;
        }

        /// <summary>
        /// Returns the affected row count from ExecuteNonQuery. It returns 0 when the connection
        /// cannot be reopened, the lock times out, or the statement throws, so 0 does not tell a
        /// failure apart from a statement that changed no rows. Parameters bind in order as unnamed
        /// NVarChar values.
        /// </summary>
        public int ExecuteNonQuery(string pQueryString, params Object[] pParams)
        {
            int returnValue;

            Logger.Log(string.Format("[debug] ExecuteNonQuery server=[{0}] param pQueryString={1}", _serverName, pQueryString), true, false, true, true);


            if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached) Debugger.Break();
                if (!CycleDatabaseConnection())
                {
                    Logger.Log("(error) IfxConnection is not open in GetCount");
                    return 0;
                }
            }

            if (!_procCommandPool.Wait(LockWaitTimeMs))
            {
                Logger.Log("(error) Could not get lock to db access in GetCount");
                return 0;
            }
            Logger.Log("** Command Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);
            _command.Parameters.Clear();
            _command.CommandType = CommandType.Text;
            _command.Connection = _iFxConnection;


            _command.CommandText = pQueryString;

            foreach (object param in pParams)
            {
                var fxParam = new IBM.Data.Informix.IfxParameter("", IfxType.NVarChar);
                fxParam.Value = param;
                _command.Parameters.Add(fxParam);

            }

            try
            {
                returnValue = (int)_command.ExecuteNonQuery();

            }
            catch (InvalidCastException e)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) casing value in ExecuteNonQuery on ConnectionOBECDatabaseFunctions:" + e.Message);
                returnValue = 0;
            }
            catch (Exception e)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) in ExecuteNonQuery on ConnectionOBECDatabaseFunctions:" + e.Message);
                CycleDatabaseConnection();
                returnValue = 0;
            }
            finally
            {
                if (_procCommandPool.CurrentCount != 1)
                {
                    _procCommandPool.Release();

                }
                Logger.Log("** Command Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);

            }

            return returnValue;
        }


        /// <param name="pMatchCountReturn">0 - no match, 1 - exact match, 2- too many matches</param>
        public bool FindUserByAliasOrExtension(string pAlias, string pExtension, bool pRestrictSearchToLocalOnly, out int pMatchCountReturn, out string pObjectIdReturn, out string pMatchDescriptionReturn)
        {
            // Finds a non-template user with a partition by alias, extension or both. The alias is
            // lowered and compared against fn_tolower(Alias). With both values empty, the
            // extension branch runs with an empty value. No row gives false and count 0. Several
            // rows give false, count 2 and the first row's id. One row gives true and count 1. A
            // failed query gives false with count 0.
            string strQuery;
            var queryParams = new List<object>();
            pMatchDescriptionReturn = "Error searching for matches";

            pObjectIdReturn = "";
            pMatchCountReturn = 0;

            // Branch trace: alias 'Sales' with an empty extension takes the alias-only query with
            // 'sales' bound. An extension with an empty alias takes the last branch.
            if (!string.IsNullOrEmpty(pAlias) && !string.IsNullOrEmpty(pExtension))
            {
                strQuery = "SELECT ObjectID FROM vw_GlobalUser WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 AND fn_tolower(Alias)::varchar(64) = ? AND DTMFAccessID=?";
                queryParams.Add(pAlias.ToLower());
                queryParams.Add(pExtension);
            }
            else if (!string.IsNullOrEmpty(pAlias))
            {
                strQuery = "SELECT ObjectID FROM vw_GlobalUser WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 AND fn_tolower(Alias)::varchar(64) = ?";
                queryParams.Add(pAlias.ToLower());
            }
            else
            {
                strQuery = "SELECT ObjectID FROM vw_GlobalUser WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 AND DTMFAccessID=?";
                queryParams.Add(pExtension ?? "");
            }

            // The location filter is appended after the bound markers, so it does not shift which
            // value fills which ?.
            if (pRestrictSearchToLocalOnly)
            {
                strQuery = strQuery + " AND LocationObjectID='" + PrimaryLocationObjectId + "'";
            }

            DataTable dt;
            // queryParams already holds the values in marker order, and ToArray passes them as the
            // params array.
            DbFetchResult result = FillDataTableBlocking(strQuery, out dt, false, queryParams.ToArray());

            if (!result.Successful)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) in fetching users FindUserByAliasOrExtension in ConnectionADONETDatabaseFunctions with query=" + strQuery + "\nError=" + result.ErrorDetails);

                return false;
            }

            if (dt == null || dt.Rows.Count == 0)
            {
                pMatchDescriptionReturn = "No matches found";
                return false;
            }

            pObjectIdReturn = dt.Rows[0][0].ToString();

            if (dt.Rows.Count > 1)
            {
                pMatchCountReturn = 2;
                pMatchDescriptionReturn = "Multiple users match alias and extension";

                return false;
            }
            pMatchCountReturn = 1;

            return true;
        }

        /// <param name="pMatchCountReturn">0 - no match, 1 - exact match, 2- too many matches</param>
        public bool FindHandlerByNameOrExtension(string pDisplayName, string pExtension, out int pMatchCountReturn, out string pObjectIdReturn, out string pMatchDescriptionReturn)
        {
            // Handler search over vw_CallHandler limited to non-template, non-primary handlers
            // that have a partition. It uses the same branch order and result codes as
            // FindUserByAliasOrExtension, and a single match also sets the description to empty.
            string strQuery;
            var queryParams = new List<object>();
            pMatchDescriptionReturn = "Error searching for matches";

            pObjectIdReturn = "";
            pMatchCountReturn = 0;
            if (!string.IsNullOrEmpty(pDisplayName) && !string.IsNullOrEmpty(pExtension))
            {
                strQuery = "SELECT ObjectID FROM vw_CallHandler WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 and IsPrimary = 0 AND fn_tolower(DisplayName)::varchar(64) = ? AND DTMFAccessID=?";
                queryParams.Add(pDisplayName.ToLower());
                queryParams.Add(pExtension);
            }
            else if (!string.IsNullOrEmpty(pDisplayName))
            {
                strQuery = "SELECT ObjectID FROM vw_CallHandler WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 and IsPrimary = 0 AND fn_tolower(DisplayName)::varchar(64) = ?";
                queryParams.Add(pDisplayName.ToLower());
            }
            else
            {
                strQuery = "SELECT ObjectID FROM vw_CallHandler WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 and IsPrimary = 0 AND  DTMFAccessID=?";
                queryParams.Add(pExtension ?? "");
            }

            DataTable dt;
            DbFetchResult result = FillDataTableBlocking(strQuery, out dt, false, queryParams.ToArray());

            if (!result.Successful)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) in fetching handlers in FindHandlerByNameOrExtension in ConnectionADONETDatabaseFunctions with query=" + strQuery + "\nError=" + result.ErrorDetails);

                return false;
            }

            if (dt == null || dt.Rows.Count == 0)
            {
                pMatchDescriptionReturn = "No matches found";
                return false;
            }

            pObjectIdReturn = dt.Rows[0][0].ToString();
            pMatchDescriptionReturn = "";

            // The count starts at 0, so this makes it 1 for a single match, before the several-row
            // case below replaces it with 2.
            pMatchCountReturn += 1;
            if (dt.Rows.Count > 1)
            {
                pMatchDescriptionReturn = "Multiple handlers match name and extension";
                pMatchCountReturn = 2;
                return false;
            }

            return true;
        }

        /// <param name="pMatchCountReturn">0 - no match, 1 - exact match, 2- too many matches</param>
        public bool FindInterviewHandlerByNameOrExtension(string pDisplayName, string pExtension, out int pMatchCountReturn, out string pObjectIdReturn, out string pMatchDescriptionReturn)
        {
            // Same search and result codes over vw_InterviewHandler, without the template and
            // primary filters of the call handler search.
            string strQuery;
            var queryParams = new List<object>();
            pMatchDescriptionReturn = "Error searching for matches";

            pObjectIdReturn = "";
            pMatchCountReturn = 0;

            if (!string.IsNullOrEmpty(pDisplayName) && !string.IsNullOrEmpty(pExtension))
            {
                strQuery = "SELECT ObjectID FROM vw_InterviewHandler WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ? AND DTMFAccessID=?";
                queryParams.Add(pDisplayName.ToLower());
                queryParams.Add(pExtension);
            }
            else if (!string.IsNullOrEmpty(pDisplayName))
            {
                strQuery = "SELECT ObjectID FROM vw_InterviewHandler WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ?";
                queryParams.Add(pDisplayName.ToLower());
            }
            else
            {
                strQuery = "SELECT ObjectID FROM vw_InterviewHandler WHERE PartitionObjectID IS NOT NULL AND  DTMFAccessID=?";
                queryParams.Add(pExtension ?? "");
            }

            DataTable dt;
            DbFetchResult result = FillDataTableBlocking(strQuery, out dt, false, queryParams.ToArray());

            if (!result.Successful)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) in fetching handlers in FindInterviewHandlerByNameOrExtension in ConnectionADONETDatabaseFunctions with query=" + strQuery + "\nError=" + result.ErrorDetails);

                return false;
            }

            if (dt == null || dt.Rows.Count == 0)
            {
                pMatchDescriptionReturn = "No matches found";
                return false;
            }

            pObjectIdReturn = dt.Rows[0][0].ToString();
            pMatchDescriptionReturn = "";

            pMatchCountReturn += 1;
            if (dt.Rows.Count > 1)
            {
                pMatchDescriptionReturn = "Multiple interview handlers match name and extension";
                pMatchCountReturn = 2;
                return false;
            }

            return true;
        }

        /// <param name="pMatchCountReturn">0 - no match, 1 - exact match, 2- too many matches</param>
        public bool FindNameLookupHandlerByNameOrExtension(string pDisplayName, string pExtension, out int pMatchCountReturn, out string pObjectIdReturn, out string pMatchDescriptionReturn)
        {
            // Same search and result codes over vw_DirectoryHandler, again without template or
            // primary filters.
            string strQuery;
            var queryParams = new List<object>();
            pMatchDescriptionReturn = "Error searching for matches";

            pObjectIdReturn = "";
            pMatchCountReturn = 0;

            if (!string.IsNullOrEmpty(pDisplayName) && !string.IsNullOrEmpty(pExtension))
            {
                strQuery = "SELECT ObjectID FROM vw_DirectoryHandler WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ? AND DTMFAccessID=?";
                queryParams.Add(pDisplayName.ToLower());
                queryParams.Add(pExtension);
            }
            else if (!string.IsNullOrEmpty(pDisplayName))
            {
                strQuery = "SELECT ObjectID FROM vw_DirectoryHandler WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ?";
                queryParams.Add(pDisplayName.ToLower());
            }
            else
            {
                strQuery = "SELECT ObjectID FROM vw_DirectoryHandler WHERE PartitionObjectID IS NOT NULL AND  DTMFAccessID=?";
                queryParams.Add(pExtension ?? "");
            }

            DataTable dt;
            DbFetchResult result = FillDataTableBlocking(strQuery, out dt, false, queryParams.ToArray());

            if (!result.Successful)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) in fetching handlers in FindNameLookupHandlerByNameOrExtension in ConnectionADONETDatabaseFunctions with query=" + strQuery + "\nError=" + result.ErrorDetails);

                return false;
            }

            if (dt == null || dt.Rows.Count == 0)
            {
                pMatchDescriptionReturn = "No matches found";
                return false;
            }

            pObjectIdReturn = dt.Rows[0][0].ToString();
            pMatchDescriptionReturn = "";

            pMatchCountReturn += 1;

            if (dt.Rows.Count > 1)
            {
                pMatchDescriptionReturn = "Multiple name lookup handlers match name and extension";
                pMatchCountReturn = 2;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds a distribution list by any mix of alias, display name and extension, trying the
        /// most specific combination first: all three, alias and name, alias and extension,
        /// extension and name, then alias, name or extension alone. For example, alias 'staff' with
        /// only an extension takes the alias-and-extension query. On a single match the description
        /// carries the list's alias. pSearchLocalPartitionOnly adds a LocationObjectId filter.
        /// Result codes match the other finders.
        /// </summary>
        public bool FindDistributionListByAliasNameOrExtension(string pAlias, string pName, string pExtension, out int pMatchCountReturn, out string pObjectIdReturn, out string pMatchDescriptionReturn, bool pSearchLocalPartitionOnly = false)
        {
            string strQuery;
            var queryParams = new List<object>();
            pMatchDescriptionReturn = "Error searching for matches";

            pObjectIdReturn = "";
            pMatchCountReturn = 0;
            if (!string.IsNullOrEmpty(pAlias) && !string.IsNullOrEmpty(pExtension) && !string.IsNullOrEmpty(pName))
            {
                strQuery = "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(Alias)::varchar(64) = ? AND fn_tolower(DisplayName)::varchar(64) = ? AND DTMFAccessID=?";
                queryParams.Add(pAlias.ToLower());
                queryParams.Add(pName.ToLower());
                queryParams.Add(pExtension);
            }
            else if (!string.IsNullOrEmpty(pAlias) && !string.IsNullOrEmpty(pName))
            {
                strQuery = "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(Alias)::varchar(64) = ? AND fn_tolower(DisplayName)::varchar(64) = ?";
                queryParams.Add(pAlias.ToLower());
                queryParams.Add(pName.ToLower());
            }
            else if (!string.IsNullOrEmpty(pAlias) && !string.IsNullOrEmpty(pExtension))
            {
                strQuery = "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(Alias)::varchar(64) = ? AND DTMFAccessID=?";
                queryParams.Add(pAlias.ToLower());
                queryParams.Add(pExtension);
            }
            else if (!string.IsNullOrEmpty(pExtension) && !string.IsNullOrEmpty(pName))
            {
                strQuery = "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ? AND DTMFAccessID=?";
                queryParams.Add(pName.ToLower());
                queryParams.Add(pExtension);
            }else if (!string.IsNullOrEmpty(pAlias))
            {
                strQuery = "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(Alias)::varchar(64) = ?";
                queryParams.Add(pAlias.ToLower());

            }else if (!string.IsNullOrEmpty(pName))
            {
                strQuery = "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ?";
                queryParams.Add(pName.ToLower());

            }
            else
            {
                strQuery = "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND  DTMFAccessID=?";
                queryParams.Add(pExtension ?? "");
            }

            if (pSearchLocalPartitionOnly)
            {
                // As in the other local-only searches, the location id is formatted into the text
                // in quotes, after all bound markers.
                strQuery += string.Format(" AND LocationObjectId='{0}'", PrimaryLocationObjectId);
            }

            DataTable dt;
            DbFetchResult result = FillDataTableBlocking(strQuery, out dt, false, queryParams.ToArray());

            if (!result.Successful)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) in fetching data in FindDistributionListByAliasOrExtension in ConnectionADONETDatabaseFunctions with query=" + strQuery + "\nError=" + result.ErrorDetails);

                return false;
            }

            if (dt == null || dt.Rows.Count == 0)
            {
                pMatchDescriptionReturn = "No matches found";
                return false;
            }

            pObjectIdReturn = dt.Rows[0]["ObjectID"].ToString();
            pMatchDescriptionReturn = "Distribution List with alias=" + dt.Rows[0]["Alias"].ToString();

            pMatchCountReturn += 1;
            if (dt.Rows.Count > 1)
            {
                pMatchDescriptionReturn = "Multiple lists match name and extension";
                pMatchCountReturn = 2;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Looks up a subscriber like FindUserByAliasOrExtension, but returns the row's fields.
        /// Every out value starts empty. The fields are copied from the first row before the count
        /// check, so with several matches they hold that row's data while the method returns false
        /// with count 2. No row or a failed query gives false with count 0.
        /// </summary>
        public bool FetchUserInfoByAliasOrExtension(string pAlias, string pExtension, bool pRestrictSearchToLocalOnly, out int pMatchCountReturn,
           out string pObjectId, out string pPrimaryCallHandler, out string pAliasReturn, out string pExtensionReturn,
           out string pFirstName, out string pLastName, out string pDisplayName, out string pLocationObjectId)
        {
            string strQuery;
            var queryParams = new List<object>();

            pObjectId = "";
            pPrimaryCallHandler = "";
            pAliasReturn = "";
            pExtensionReturn = "";
            pFirstName = "";
            pLastName = "";
            pDisplayName = "";
            pLocationObjectId = "";

            pMatchCountReturn = 0;

            if (!string.IsNullOrEmpty(pAlias) && !string.IsNullOrEmpty(pExtension))
            {
                strQuery = string.Format("{0} {1} AND IsTemplate=0 AND fn_tolower(Alias)::varchar(64)=? AND DTMFAccessID=?",
                    @"SELECT ObjectID, CallHandlerObjectId, Alias, FirstName, LastName, DisplayName, DTMFAccessID, LocationObjectId FROM vw_Subscriber",
                    @"WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0"
                    );
                queryParams.Add(pAlias.ToLower());
                queryParams.Add(pExtension);
            }
            else if (!string.IsNullOrEmpty(pAlias))
            {
                strQuery = string.Format("{0} {1} AND IsTemplate=0 AND fn_tolower(Alias)::varchar(64) =?",
                    @"SELECT ObjectID, CallHandlerObjectId, Alias, FirstName, LastName, DisplayName, DTMFAccessID, LocationObjectId FROM vw_Subscriber",
                    @"WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0"
                    );
                queryParams.Add(pAlias.ToLower());
            }
            else
            {
                strQuery = string.Format("{0} {1} AND IsTemplate=0 AND DTMFAccessID=?",
                    @"SELECT ObjectID, CallHandlerObjectId, Alias, FirstName, LastName, DisplayName, DTMFAccessID, LocationObjectId FROM vw_Subscriber",
                    @"WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0");
                queryParams.Add(pExtension ?? "");
            }

            if (pRestrictSearchToLocalOnly)
            {
                strQuery = strQuery + " AND LocationObjectID='" + PrimaryLocationObjectId + "'";
            }

            DataTable dt;

            // Values are bound in the order added above, matching the one or two ? markers of the
            // chosen query.
            DbFetchResult result = FillDataTableBlocking(strQuery, out dt, false, queryParams.ToArray());

            if (!result.Successful)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) in fetching users FetchUserInfoByAliasOrExtension in ConnectionADONETDatabaseFunctions with query=" + strQuery + "\nError=" + result.ErrorDetails);

                return false;
            }

            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }

            pObjectId = dt.Rows[0]["ObjectId"].ToString();
            pPrimaryCallHandler = dt.Rows[0]["CallHandlerObjectId"].ToString();
            pLocationObjectId = dt.Rows[0]["LocationObjectId"].ToString();
            pAliasReturn = dt.Rows[0]["Alias"].ToString();
            pExtensionReturn = dt.Rows[0]["DTMFAccessId"].ToString();

            pFirstName = dt.Rows[0]["FirstName"].ToString();
            pLastName = dt.Rows[0]["LastName"].ToString();
            pDisplayName = dt.Rows[0]["DisplayName"].ToString();

            if (dt.Rows.Count > 1)
            {
                pMatchCountReturn = 2;
                return false;
            }
            pMatchCountReturn = 1;
            return true;
        }

        /// <summary>
        /// Opens a reader under the command semaphore and hands it to the caller open; the caller
        /// must close it. Values that are already IfxParameter objects are added as given; any
        /// other value is wrapped as an unnamed NVarChar parameter. Binding is in order. The
        /// semaphore is released in finally before this method returns, so the caller reads the
        /// rows after the lock is free.
        /// </summary>
        public DbFetchResult FillDataReader(string pQueryString, out IfxDataReader pDataReader, bool pFailIfNoData = false, params Object[] pParams)

        {
            
            DbFetchResult scratch = new DbFetchResult();
            scratch.Successful = true;
            scratch.ErrorDetails = "";
            scratch.SqlQuery = "";

            Logger.Log(string.Format("[debug] FillDataReader server=[{0}] param pQueryString={1}", _serverName, pQueryString), true, false, true, true);

            pDataReader = null;

            if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached) Debugger.Break();

                if (!CycleDatabaseConnection())
                {
                    scratch.Successful = false;
                    scratch.ErrorDetails = "ODBC Connection to server is closed.";
                    Logger.Log("(error) IfxConnection is not open in FillDataReader");
                    return scratch;
                }
            }

            // A timeout returns before the try, so the finally that releases the semaphore is not
            // entered.
            if (!_procCommandPool.Wait(LockWaitTimeMs))
            {
                Logger.Log("(error) Could not get lock for DB access in FillDataReader");
                scratch.Successful = false;
                scratch.ErrorDetails = "Timed out waiting for DB lock to free";
                return scratch;
            }
            Logger.Log("** Command Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);
            try
            {
                _command.Parameters.Clear();
                _command.CommandType = CommandType.Text;
                _command.Connection = _iFxConnection;
                _command.CommandText = pQueryString;




                foreach(object param in pParams)
                {
                    if (param is IBM.Data.Informix.IfxParameter)
                    {
                        _command.Parameters.Add(param);
                    }
                    else
                    {
                        var fxParam = new IfxParameter("", IfxType.NVarChar);
                        fxParam.Value = param;
                        _command.Parameters.Add(fxParam);	
                    }

                }


                

                try
                {
                    pDataReader = _command.ExecuteReader();
                   
                    
                }
                catch (Exception e)
                {
                    if (Debugger.IsAttached) Debugger.Break();

                    scratch.Successful = false;
                    scratch.ErrorDetails = e.ToString();
                    scratch.SqlQuery = GetFullSQLQueryWithParams(pQueryString, _command, "    ");

                    Logger.Log("(error) in FillDataReader on ConnectionOBECDatabaseFunctions:" + e.Message);
                    CycleDatabaseConnection();
                    return scratch;
                }

                if (pDataReader == null)
                {
                    scratch.Successful = false;
                    scratch.ErrorDetails = "Query returned NULL result set";
                    scratch.SqlQuery = GetFullSQLQueryWithParams(pQueryString, _command, "    ");
                    Logger.Log("(warning) empty data reader created in FillDataReader on ConnectionOBECDatabaseFunctions for query=" + pQueryString);
                    return scratch;

                }
                // With pFailIfNoData, the check calls Read, so on success the reader is already on
                // the first row, and the caller must use that row before calling Read again.
                if (pFailIfNoData)
                {
                    if (!pDataReader.Read())
                    {
                        scratch.Successful = false;
                        scratch.ErrorDetails = "No data returned on a query that required results";
                        scratch.SqlQuery = GetFullSQLQueryWithParams(pQueryString, _command, "    ");
                    }
                }

            }
            catch (Exception e)
            {
                // Exceptions outside the execute call, such as one from the Read above, are logged
                // and reopen the connection but leave Successful unchanged.
                Logger.Log("(error) in FillDataReader on ConnectionOBECDatabaseFunctions:" + e.Message);
                CycleDatabaseConnection();
            }
            finally
            {
                if (_procCommandPool.CurrentCount != 1)
                {
                    _procCommandPool.Release();

                }
                Logger.Log("** Command Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);

            }
            return scratch;
        }

        /// <summary>
        /// Fills a new DataSet with its own command and adapter, without taking the command
        /// semaphore, and binds each value as an unnamed NVarChar parameter in order. The out set
        /// is never null. With pFailIfNoData, a missing table or an empty first table sets
        /// Successful to false while the set is still returned. A fill error reopens the connection
        /// and carries the message in the result.
        /// </summary>
        public DbFetchResult FillDataSetBlocking(string pQueryString, out System.Data.DataSet pDataSet, bool pFailIfNoData = false, params Object[] pParams)
        {
            DbFetchResult scratch = new DbFetchResult();
            scratch.Successful = true;
            scratch.ErrorDetails = "";
            scratch.SqlQuery = "";
            pDataSet = new DataSet();

            Logger.Log(string.Format("[debug] FillDataSetBlocking server=[{0}] param pQueryString={1}", _serverName, pQueryString), true, false, true, true);


            if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached) Debugger.Break();
                if (!CycleDatabaseConnection())
                {
                    scratch.ErrorDetails = "ODBC Connection to server is closed.";
                    scratch.Successful = false;
                    Logger.Log("(error) IfxConnection is not open in FillDataSetBlocking");
                    return scratch;
                }
            }

            pDataSet.Clear();

            // The using blocks dispose the command and adapter; the filled set stays with the
            // caller.
            using (var newCommand = new IfxCommand(pQueryString, _iFxConnection))
            {

               

                foreach(Object param in pParams)
                {
                    var newParam = new IfxParameter("", IfxType.NVarChar);
                    newParam.Value = param;

                    newCommand.Parameters.Add(newParam);
                }

                using (var adapter = new IBM.Data.Informix.IfxDataAdapter(newCommand))
                {
                    try
                    {
                        adapter.Fill(pDataSet);
                    }
                    catch (Exception e)
                    {
                        scratch.ErrorDetails = e.Message;
                        scratch.Successful = false;
                        scratch.SqlQuery = GetFullSQLQueryWithParams(pQueryString, _command, "    ");
                        Logger.Log("(error) in FillDataSetBlocking on ConnectionOBECDatabaseFunctions:" + e.Message);
                        CycleDatabaseConnection();
                        return scratch;
                    }
                }
            }

            if (pFailIfNoData)
            {
                if (pDataSet.Tables.Count == 0 || pDataSet.Tables[0].Rows.Count == 0)
                {
                    scratch.ErrorDetails = "No data returned on a query that required data to be returned";
                    scratch.Successful = false;
                }
            }

            return scratch;
        }

        /// <summary>
        /// Fills a new DataTable under the command semaphore. String values bind as NVarChar
        /// parameters; any other value is added through Parameters.Add with an empty name and its
        /// ToString text. The out table is never null. With pFailIfNoData, zero rows sets
        /// Successful to false.
        /// </summary>
        public DbFetchResult FillDataTableBlocking(string pQueryString, out System.Data.DataTable pDataTable, bool pFailIfNoData = false, params Object[] pParams)
        {
            DbFetchResult scratch = new DbFetchResult();
            scratch.Successful = true;

            pDataTable = new DataTable();

            Logger.Log(string.Format("[debug] FillDataTableBlocking server=[{0}] param pQueryString={1}", _serverName, pQueryString), true, false, true, true);


            if (_iFxConnection == null || _iFxConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached) Debugger.Break();
                if (!CycleDatabaseConnection())
                {
                    scratch.ErrorDetails = "database Connection to server is closed.";
                    scratch.Successful = false;
                    Logger.Log("(error) IfxConnection is not open in FillDataTableBlocking");
                    return scratch;                    
                }
            }

           

            if (!_procCommandPool.Wait(LockWaitTimeMs))
            {
                Logger.Log("(error) Could not get lock for database access in FillDataTableBlocking");
                scratch.Successful = false;
                scratch.ErrorDetails = "Timed out waiting for DB lock to free";
                return scratch;
            }
            Logger.Log("** Command Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);

            using (var newCommand = new IfxCommand(pQueryString, _iFxConnection))
            {
                foreach(object param in pParams)
                {
                    var newParam = new IfxParameter();

                    // Only values whose exact type is string take the NVarChar route. Numbers,
                    // dates and other values are passed as their text.
                    if(param.GetType() == typeof(string))
                    {
                        newParam.IfxType = IfxType.NVarChar;
                        newParam.Value = param;
                        newCommand.Parameters.Add(newParam);
                    }
                    else
                    {
                        newCommand.Parameters.Add("",param.ToString());
                    }
                }

                using (var adapter = new IfxDataAdapter(newCommand))
                {
                    try
                    {
                        adapter.Fill(pDataTable);

                        
                    }
                    catch (Exception e)
                    {
                        scratch.ErrorDetails = e.Message;
                        scratch.Successful = false;
                        scratch.SqlQuery = GetFullSQLQueryWithParams(pQueryString, _command, "    ");
                        Logger.Log("(error) in FillDataSetBlocking on ConnectionOBECDatabaseFunctions:" + e.Message);
                        CycleDatabaseConnection();
                        return scratch;
                    }
                    finally
                    {
                        if (_procCommandPool.CurrentCount != 1)
                        {
                            _procCommandPool.Release();

                        }
                        Logger.Log("** Command Monitor lock=" + _procCommandPool.CurrentCount + " **", true, true, false, true);

                    }
                }
            }

            if (pFailIfNoData)
            {
                if (pDataTable.Rows.Count == 0)
                {
                    scratch.ErrorDetails = "No data returned on a query that required data to be returned";
                    scratch.Successful = false;
                }
            }

            return scratch;
        }

        /// <summary>
        /// Runs FillDataTableBlocking on a worker task while the splash is shown modally, so the UI
        /// thread waits in ShowDialog but keeps handling messages. The task closes the splash only
        /// after storing its table and result. When ShowDialog returns through that close, the
        /// shared fields therefore already hold the finished values that are passed back.
        /// </summary>
        public DbFetchResult FillTableBackground(string pQueryString, out System.Data.DataTable pDataTable)
        {
            using (var cancelToken = new CancellationTokenSource())
            {
                // Cleared first so that a table left from an earlier call is not handed back as
                // this call's result.
                _backgroundDataTable = null;
                // The splash's window exists before the query starts, so a query that ends before
                // ShowDialog still closes it through Invoke.
                var splashWindow = _splashScreen.Handle;
                _backgroundTask = Task.Factory.StartNew(() =>
                    {
                        // The task writes the shared fields from a pool thread; the UI thread
                        // reads them only after ShowDialog returns.
                        _backgroundReturnValue = FillDataTableBlocking(pQueryString, out _backgroundDataTable);
                        CloseSplash();
                    }
                    , cancelToken.Token);

                var formResult = _splashScreen.ShowDialog(InvokingForm);

                if (formResult == DialogResult.Cancel && _backgroundTask.Status == TaskStatus.Running)
                {
                    try
                    {
                        cancelToken.Cancel();
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            pDataTable = _backgroundDataTable;

            return _backgroundReturnValue;
        }

        /// <summary>
        /// Gets the column names for a specific table from the db, sorts them,
        /// then gets the data for all rows of the table in the background
        /// </summary>
        public bool FillDataSetSortedColumnNamesBackground(string pTableName, string pTableId, out System.Data.DataSet pDataSet)
        {
            // The out set starts as a new empty set. A cancel while the task is still running
            // returns false and keeps that empty set. Otherwise the method returns the shared set,
            // which is null when the column query failed, together with the task's success flag.
            pDataSet = new System.Data.DataSet();
            // The null-conditional clear copes with a null left by an earlier failed or cancelled
            // fill; the task then replaces the field with the set it builds.
            _backgroundDataSet?.Clear();
            using (var cancelToken = new CancellationTokenSource())
            {

                var splashWindow = _splashScreen.Handle; // as in FillTableBackground
                _backgroundTask = Task.Factory.StartNew(() =>
                {
                    _backgroundReturnValue = FillDataSetSortedColumnNamesBlocking(pTableName, pTableId, out _backgroundDataSet, false);
                    CloseSplash();
                }
                    , cancelToken.Token);
                // A disposed or disposing owner is dropped, so the splash is shown without an
                // owner instead of being tied to a form that is going away.
                if (InvokingForm != null && (InvokingForm.IsDisposed | InvokingForm.Disposing))
                    InvokingForm = null;

                var formResult = _splashScreen.ShowDialog(InvokingForm);

                if (formResult == DialogResult.Cancel && _backgroundTask.Status == TaskStatus.Running)
                {
                    try
                    {
                        cancelToken.Cancel();
                    }
                    catch
                    {
                        // ignored
                    }
                    return false;
                }
            }
            pDataSet = _backgroundDataSet;

            return _backgroundReturnValue.Successful;
        }
        /// <summary>
        /// Builds a SELECT over every column of a table, listing the columns by name with objectid
        /// moved to the front. Trace: if SysColumns returns alias, name and objectid in that order,
        /// the list grows to 'alias, ', then 'alias, name, ', then 'objectid, alias, name, '.
        /// Trimming the last two characters gives 'SELECT objectid, alias, name FROM table', or
        /// 'SELECT FIRST 100 …' when limited. pDataSet stays null when the column query fails or
        /// finds no columns.
        /// </summary>
        public DbFetchResult FillDataSetSortedColumnNamesBlocking(string pTableName, string pTableId, out System.Data.DataSet pDataSet, bool pLimitTo100Rows)
        {
            DbFetchResult scratch = new DbFetchResult();
            pDataSet = null;
            scratch.Successful = true;

            DataSet dsScratch;
            string strIdQry = "SELECT ColName from SysColumns WHERE TabID=? ORDER BY ColName";

            // Columns are found by the table id passed as pTableId, bound as a parameter. The
            // table name is used only in the final SELECT text and in messages.
            DbFetchResult result = FillDataSetBlocking(strIdQry, out dsScratch, false, pTableId);

            if (!result.Successful)
            {
                if (Debugger.IsAttached) Debugger.Break();
                scratch.Successful = false;
                scratch.ErrorDetails = result.ErrorDetails;
                scratch.SqlQuery = result.SqlQuery;

                Logger.Log("(error) fetching column names for table:" + pTableName + " in FillDataSetSortedColumnNamesBlocking on ConnectionADONETDatabaseFunctions:" + scratch.ErrorDetails, true, true, false, false, true);

                return scratch;
            }

            string strSelect = "";
            foreach (DataRow r in dsScratch.Tables[0].Rows)
            {
                // The compare ignores case, so a column named ObjectID is also moved to the front,
                // written as lowercase objectid.
                if (string.Compare("objectid", r[0].ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    strSelect = "objectid, " + strSelect;
                }
                else
                {
                    strSelect = strSelect + r[0] + ", ";
                }

            }

            // With no columns the list stays empty, and its length of 0 is below 2, so no SELECT
            // is attempted.
            if (strSelect.Length < 2)
            {
                scratch.Successful = false;
                scratch.ErrorDetails = "invalid empty query constructed in FillDataSetSortedColumnNamesBlocking for table =" + pTableName;
                Logger.Log("(warning) " + scratch.ErrorDetails);
                return scratch;
            }

            strSelect = strSelect.Substring(0, strSelect.Length - 2);

            if (pLimitTo100Rows)
            {
                strSelect = "SELECT FIRST 100 " + strSelect + " FROM " + pTableName;
            }
            else
            {
                strSelect = "SELECT " + strSelect + " FROM " + pTableName;
            }

            // The data query runs without pFailIfNoData, so an empty table still counts as
            // success.
            result = FillDataSetBlocking(strSelect, out pDataSet);

            if (!result.Successful)
            {
                if (Debugger.IsAttached) Debugger.Break();
                scratch.Successful = false;
                scratch.ErrorDetails = result.ErrorDetails;
                scratch.SqlQuery = result.SqlQuery;

                Logger.Log("(error) fetching table data for: " + pTableName + " in FillDataSetSortedColumnNamesBlocking: " + result.ErrorDetails);
            }

            return scratch;
        }

        /// <summary>
        /// Data set form of FillTableBackground: runs FillDataSetBlocking behind the splash and
        /// returns the shared set and result once the dialog closes.
        /// </summary>
        public DbFetchResult FillDataSetBackground(string pQueryString, out System.Data.DataSet pDataSet)
        {
            using (var cancelToken = new CancellationTokenSource())
            {
                _backgroundDataSet = null;
                var splashWindow = _splashScreen.Handle; // as in FillTableBackground
                _backgroundTask = Task.Factory.StartNew(() =>
                    {
                        _backgroundReturnValue = FillDataSetBlocking(pQueryString, out _backgroundDataSet);
                        CloseSplash();
                    }
                    , cancelToken.Token);

                var formResult = _splashScreen.ShowDialog(InvokingForm);

                if (formResult == DialogResult.Cancel && _backgroundTask.Status == TaskStatus.Running)
                {
                    try
                    {
                        cancelToken.Cancel();
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
            pDataSet = _backgroundDataSet;

            return _backgroundReturnValue;
        }

        /// <summary>
        /// Reports whether an extension is taken in a partition and describes the first owning
        /// object. An empty extension returns false without querying, and a failed query or no row
        /// returns false. The owner type comes from the first row's parent columns, with later
        /// checks overriding earlier ones in the order contact or distribution list, global user,
        /// handler, location, subscriber. So a row with both a global user and a handler parent is
        /// described as a handler.
        /// </summary>
        public bool ExtensionExists(string pDtmfAccessId, string pPartitionObjectId, out string pMatchDescription)
        {
            pMatchDescription = "";

            if (string.IsNullOrEmpty(pDtmfAccessId)) return false;

            DataTable scratch;

            // SELECT * is used because all the parent columns are read below by name.
            DbFetchResult result = FillDataTableBlocking(@"SELECT * from vw_DtmfaccessId WHERE DTMFAccessId=? AND PartitionObjectId=?", out scratch,false,pDtmfAccessId,pPartitionObjectId);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching data in CheckForExtensionConflict on ConnectionADONETDatabaseFunctions:" + result);
                return false;
            }
                
           

            if (scratch.Rows.Count == 0)
            {
                return false;
            }

            // User with an empty id is the starting value. If no parent column is filled,
            // GetObjectDescription gets an empty id, finds no row and returns 'NO MATCH FOUND'.
            var conflictObjectType = ObjectsTypesWithExtensions.User;
            string conflictObjectId = "";

            if (scratch.Rows[0]["parent_contactObjectId"].ToString().Length > 0)
            {
                conflictObjectType = ObjectsTypesWithExtensions.Contact;
                conflictObjectId = scratch.Rows[0]["parent_contactObjectId"].ToString();
            }
            else if (scratch.Rows[0]["parent_distributionListObjectId"].ToString().Length > 0)
            {
                conflictObjectType = ObjectsTypesWithExtensions.PublicDistributionList;
                conflictObjectId = scratch.Rows[0]["parent_distributionListObjectId"].ToString();
            }

            if (scratch.Rows[0]["parent_GlobalUserObjectId"].ToString().Length > 0)
            {
                conflictObjectType = ObjectsTypesWithExtensions.User;
                conflictObjectId = scratch.Rows[0]["parent_GlobalUserObjectId"].ToString();
            }

            if (scratch.Rows[0]["parent_HandlerObjectId"].ToString().Length > 0)
            {
                conflictObjectType = ObjectsTypesWithExtensions.Handler;
                conflictObjectId = scratch.Rows[0]["parent_HandlerObjectId"].ToString();
            }

            if (scratch.Rows[0]["parent_LocationObjectId"].ToString().Length > 0)
            {
                conflictObjectType = ObjectsTypesWithExtensions.Location;
                conflictObjectId = scratch.Rows[0]["parent_LocationObjectId"].ToString();
            }

            if (scratch.Rows[0]["parent_SubscriberObjectId"].ToString().Length > 0)
            {
                conflictObjectType = ObjectsTypesWithExtensions.User;
                conflictObjectId = scratch.Rows[0]["parent_SubscriberObjectId"].ToString();
            }



            pMatchDescription = GetObjectDescription(conflictObjectId, conflictObjectType);

            return true;
        }

        /// <summary>
        /// Builds a label made of a type tag such as '[User] ' and the display name, followed by '
        /// x ' and the DTMF access id when one exists. Handlers first read ObjectType from
        /// vw_Handler: 3 picks vw_CallHandler, 6 vw_DirectoryHandler and 5 vw_InterviewHandler, and
        /// any other value returns '[Unknown Handler Type]'. Failures, misses and unknown types
        /// come back as text, never as exceptions.
        /// </summary>
        public string GetObjectDescription(string pObjectId, ObjectsTypesWithExtensions pObjectType)
        {
            string strType;
            string strQuery;

            switch (pObjectType)
            {
                case ObjectsTypesWithExtensions.Handler:
                    // Error logging is left on, so an id missing from vw_Handler is logged both by
                    // GetSingleValueFromQuery and by the check below.
                    var objType = GetSingleValueFromQuery("SELECT ObjectType FROM vw_Handler WHERE ObjectId=?", false, "", pObjectId);
                    if (objType.Length == 0)
                    {
                        Logger.Log("(error) unable to get objectType for handler in GetObjectDescription on ConnectionObjectDatabaseFunctions.cs:" + pObjectId);
                        return "[Unknown Handler Type]";
                    }

                    if (objType.Equals("3"))
                    {
                        strType = "[Call Hanlder] ";
                        strQuery = "SELECT DisplayName, DTMFAccessId FROM vw_CallHandler WHERE ObjectId=?"  ;
                    }
                    else if (objType.Equals("6"))
                    {
                        strType = "[Name Lookup Hanlder] ";
                        strQuery = "SELECT DisplayName, DTMFAccessId FROM vw_DirectoryHandler WHERE ObjectId=?";
                    }
                    else if (objType.Equals("5"))
                    {
                        strType = "[Interview Hanlder] ";
                        strQuery = "SELECT DisplayName, DTMFAccessId FROM vw_InterviewHandler WHERE ObjectId=?";
                    }
                    else
                    {
                        Logger.Log("(error) unknown handler type encountered in in GetObjectDescription on ConnectionObjectDatabaseFunctions.cs:" + objType);
                        return "[Unknown Handler Type]";
                    }
                    break;
                case ObjectsTypesWithExtensions.User:
                    strType = "[User] ";
                    strQuery = "SELECT DisplayName, DTMFAccessId FROM vw_GlobalUser WHERE ObjectId=?";
                   
                    break;
                case ObjectsTypesWithExtensions.PublicDistributionList:
                    strType = "[Distribution List] ";
                    strQuery = "SELECT DisplayName, DTMFAccessId FROM vw_DistributionList WHERE ObjectId=?";
                    break;
                case ObjectsTypesWithExtensions.Contact:
                    strType = "[Contact] ";
                    strQuery = "SELECT DisplayName, DTMFAccessId FROM vw_Contact WHERE ObjectId=?";
                    break;
                case ObjectsTypesWithExtensions.Location:
                    strType = "[Location] ";
                    strQuery = "SELECT DisplayName, DTMFAccessId FROM vw_Contact WHERE ObjectId=?";
                    break;

                default:
                    Logger.Log("(error) invalid object type passed to GetObjectDescription:" + pObjectType);
                    return "(error) invalid object type passed to GetObjectDescription:" + pObjectType;
            }



            DataTable scratch;
            
            // The id is bound to the single marker of whichever query the switch chose.
            DbFetchResult result = FillDataTableBlocking(strQuery, out scratch,false,pObjectId);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching data in GetObjectDescription on ConnectionADONETDatabaseFunctions.cs:" + result);
                return "(error): " + result;
            }
            if (scratch.Rows.Count == 0)
            {
                Logger.Log("(error) no match found for object in GetObjectDescription on ConnectionADONETDatabaseFunctions with query=" + result.SqlQuery);
                return "NO MATCH FOUND";
            }

            // A null display name adds nothing, since concatenating a database null adds its empty
            // text, so the label is then just the type tag.
            strType = strType +  scratch.Rows[0]["DisplayName"];
            if (scratch.Rows[0]["DTMFAccessID"].ToString().Length > 0)
            {

                strType = strType + " x " + scratch.Rows[0]["DTMFAccessId"];
            }

            return strType;
        }

        /// <summary>
        /// Combo box item that pairs display text with an id. ToString supplies the text the
        /// ComboBox draws, and ObjectId is read back by the selection helpers. Neither value can be
        /// changed from outside the class after construction.
        /// </summary>
        public class ConnectionObject
        {
            private string DisplayName { get; set; }

            public string ObjectId { get; private set; }

            public ConnectionObject(string pDisplayName, string pObjectId)
            {
                DisplayName = pDisplayName;
                ObjectId = pObjectId;
            }

            public override string ToString()
            {
                return DisplayName;
            }

        }
        /// <summary>
        /// Replaces a command's parameters with positional ones: strings as NVarChar, other values
        /// added with an empty name and their ToString text. An exception, for example from GetType
        /// on a null value, is logged and stops the loop, leaving the parameters added so far on
        /// the command.
        /// </summary>
        public void addParametertoCommand(IfxCommand pCommand, params Object[] pParams)
        {
            pCommand.Parameters.Clear();
            try
            {
                foreach (object param in pParams)
                {
                    var newParam = new IfxParameter();

                    if (param.GetType() == typeof(string))
                    {
                        newParam.IfxType = IfxType.NVarChar;
                        newParam.Value = param;
                        pCommand.Parameters.Add(newParam);
                    }
                    else
                    {
                        pCommand.Parameters.Add("", param.ToString());
                    }
                }
            }
            catch(Exception ex)
            {
               Logger.Log("    (error) in addParametertoCommand on ConnectionADONETDatabaseFunctions : " + ex.Message);
            }
        }
    }
}
