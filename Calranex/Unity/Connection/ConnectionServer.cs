using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection
{
    /// <summary>
    /// One voice-mail server the program works with: the names and logins the user gave, the open
    /// database connection and what is read from the server once connected.
    /// </summary>
    public class ConnectionServer
    {
        public string DatabaseServerName { get; private set; } = "";
        public string DatabaseServerIpAddress { get; private set; } = "";
        public string DatabaseLoginName { get; private set; } = "";
        public string DatabaseLoginPassword { get; private set; } = "";
        public string HttpProxyLoginName { get; set; } = "";
        public string HttpProxyPassword { get; set; } = "";

        public IfxConnection CxnDbConnection { get; private set; }
        public ConnectionAdoNetDatabaseFunctions DatabaseFunctions { get; private set; }
        public ConnectionStatus DatabaseConnectionStatus { get; private set; } = ConnectionStatus.Disconnected;

        public string UnityVersionString { get; private set; } = "";
        public int UnityVersionMajor { get { return VersionPart(0); } }
        public string PrimaryLocationObjectId { get; private set; } = "";
        public string PrimaryLocationDomainName { get; private set; } = "";

        /// <summary>
        /// Opens the server's database with the login given and reads its version and primary
        /// location. On failure pErrorText says why (server not reachable, login refused, ...).
        /// </summary>
        public bool LoginDatabase(string pServerName, string pLoginName, string pPassword, Form pInvokingForm, out string pErrorText)
        {
            Logger.LogMethodEntry("LoginDatabase", this);
            pErrorText = "";
            if (string.IsNullOrWhiteSpace(pServerName) || string.IsNullOrWhiteSpace(pLoginName) || string.IsNullOrEmpty(pPassword))
            {
                pErrorText = "The server name, login name and password must all be given.";
                return false;
            }
            Logout();
            DatabaseServerName = pServerName.Trim();
            DatabaseLoginName = pLoginName.Trim();
            DatabaseLoginPassword = pPassword;
            try
            {
                DatabaseServerIpAddress = Dns.GetHostAddresses(DatabaseServerName)
                    .OrderBy(a => a.AddressFamily == AddressFamily.InterNetwork ? 0 : 1).First().ToString();
                CxnDbConnection = new IfxConnection(string.Format("Host={0};Server={0};Database=unitydirdb;UID={1};PWD={2}",
                                                                  DatabaseServerName, DatabaseLoginName, DatabaseLoginPassword));
                CxnDbConnection.Open();
            }
            catch (Exception ex)
            {
                pErrorText = ex.Message;
                Logger.Log("(error) logging in to the database of " + DatabaseServerName + ":" + ex.Message);
                Logout();
                return false;
            }

            DatabaseFunctions = new ConnectionAdoNetDatabaseFunctions(CxnDbConnection, DatabaseLoginName, pInvokingForm, DatabaseServerName);
            UnityVersionString = DatabaseFunctions.GetSingleValueFromQuery("SELECT FIRST 1 Version FROM vw_version");
            DataTable location;
            if (DatabaseFunctions.FillDataTableBlocking("SELECT FIRST 1 ObjectId, SmtpDomain FROM vw_locationvms", out location, true).Successful)
            {
                PrimaryLocationObjectId = location.Rows[0]["ObjectId"].ToString();
                PrimaryLocationDomainName = location.Rows[0]["SmtpDomain"].ToString();
                DatabaseFunctions.PrimaryLocationObjectId = PrimaryLocationObjectId;
            }
            DatabaseConnectionStatus = ConnectionStatus.Connected;
            Logger.Log(string.Format("Logged in to {0} ({1}), version {2}", DatabaseServerName, DatabaseServerIpAddress, UnityVersionString));
            return true;
        }

        private void Logout()
        {
            DatabaseConnectionStatus = ConnectionStatus.Disconnected;
            CxnDbConnection?.Dispose();
            CxnDbConnection = null;
            DatabaseFunctions = null;
        }

        /// <summary>Part i of the version "major.minor.rev.build-es" (dots and dashes split it); 0 when missing.</summary>
        private int VersionPart(int pIndex)
        {
            var parts = UnityVersionString.Split('.', '-', ' ');
            int value;
            return pIndex < parts.Length && int.TryParse(parts[pIndex], out value) ? value : 0;
        }

        /// <summary>True when the server's version is at least the one given (major, minor, rev, build, es).</summary>
        public bool IsConnectionVersionAtLeast(int pMajor, int pMinor, int pRev, int pBuild = 0, int pEs = 0)
        {
            var wanted = new[] { pMajor, pMinor, pRev, pBuild, pEs };
            for (var i = 0; i < wanted.Length; i++)
            {
                if (VersionPart(i) != wanted[i])
                    return VersionPart(i) > wanted[i];
            }
            return true;
        }

        /// <summary>True when the language (its numeric code, for example 1033) is installed on the server.</summary>
        public bool IsLanguageInstalled(object pLanguageCode)
        {
            return DatabaseFunctions != null &&
                   DatabaseFunctions.GetCount("SELECT COUNT(*) FROM vw_installedlanguage WHERE LanguageCode=?", Convert.ToString(pLanguageCode)) > 0;
        }

        /// <summary>
        /// Pauses the server's grammar compiles and network replication while a large restore
        /// writes to the database.
        /// </summary>
        public void LargeDbOperationPause(bool pPause)
        {
            if (!pPause || DatabaseFunctions == null) return;
            foreach (var procedure in new[] { "csp_grammarcompilepause", "csp_networkreplicationpause" })
            {
                DatabaseFunctions.StartNewCommand(procedure);
                var result = DatabaseFunctions.ExecuteProc();
                if (!result.Successful)
                    Logger.Log("(warning) pausing large database operations with " + procedure + ":" + result);
            }
        }

        /// <summary>Refreshes the database statistics of a mail store so that its message counts are right.</summary>
        public void UpdateStatisticsForMailstore(string pMailDatabase)
        {
            Logger.Log("    Updating statistics for message store " + pMailDatabase);
            if (DatabaseFunctions == null || !DatabaseFunctions.ExecuteQuery("UPDATE STATISTICS MEDIUM FOR TABLE"))
                Logger.Log("(warning) updating statistics for message store " + pMailDatabase);
        }
    }
}
