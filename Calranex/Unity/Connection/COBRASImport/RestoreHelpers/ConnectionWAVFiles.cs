/*
 * Uploads and downloads WAV files over HTTP with basic authentication, reporting failure through a
 * bool result and the shared LastError text instead of throwing. Both transfer methods clear
 * LastError first, build the request through NewClient and FileUrl, and on any exception store,
 * log and return false. LastError is static, so it holds the outcome of the latest call from any
 * caller.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// Moves WAV files to and from the server's HTTP file service:
    /// http://&lt;server&gt;:&lt;port&gt;/wav/&lt;stream file name&gt;, with the server's login (or, where
    /// given, the HTTP proxy login) as basic authentication. The port is the setting
    /// CUC_FILE_SERVICE_PORT (8081 when unset).
    /// </summary>
    public static class ConnectionWAVFiles
    {
        /// <summary>
        /// Empty after a successful call; read it only after a transfer method returns false.
        /// </summary>
        public static string LastError { get; private set; } = "";

        private static string FileUrl(string pServerName, string pRemoteFileName)
        {
            var port = Environment.GetEnvironmentVariable("CUC_FILE_SERVICE_PORT");
            // The remote name is escaped as one path segment, so "a b.wav" is sent as "a%20b.wav".
            return string.Format("http://{0}:{1}/wav/{2}", pServerName, string.IsNullOrEmpty(port) ? "8081" : port,
                                 Uri.EscapeDataString(pRemoteFileName));
        }

        private static WebClient NewClient(string pLoginName, string pPassword, string pProxyLoginName, string pProxyPassword)
        {
            // A non-empty proxy login name takes both name and password from the proxy pair, and
            // the server login is then ignored; proxy "p" with password "x" gives the header
            // "Basic " plus the Base64 of "p:x".
            var useProxyLogin = !string.IsNullOrEmpty(pProxyLoginName);
            var login = useProxyLogin ? pProxyLoginName : pLoginName;
            var password = useProxyLogin ? pProxyPassword : pPassword;
            var client = new WebClient();
            // The header is set directly, so credentials go with the first request instead of
            // waiting for an authentication challenge.
            client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + password));
            return client;
        }

        public static bool UploadWavFile(string pServerName, string pLoginName, string pPassword, string pLocalFilePath,
                                         string pRemoteFileName, string pProxyLoginName, string pProxyPassword, bool pHttpUploadNotAvailable)
        {
            LastError = "";
            // Checked before the file checks, so an unavailable server yields this message even
            // when the local file is missing too.
            if (pHttpUploadNotAvailable)
            {
                LastError = "(error) the server's version does not offer WAV file upload over HTTP";
                return false;
            }
            if (string.IsNullOrEmpty(pRemoteFileName) || !File.Exists(pLocalFilePath))
            {
                LastError = "(error) invalid local file or empty remote file name passed to UploadWavFile:" + pLocalFilePath;
                return false;
            }
            try
            {
                // The file is sent with the PUT method; the client is disposed whether or not the
                // upload throws.
                using (var client = NewClient(pLoginName, pPassword, pProxyLoginName, pProxyPassword))
                    client.UploadFile(FileUrl(pServerName, pRemoteFileName), "PUT", pLocalFilePath);
                return true;
            }
            catch (Exception ex)
            {
                LastError = "(error) uploading WAV file " + pLocalFilePath + " to " + pServerName + ":" + ex.Message;
                Logger.Log(LastError);
                return false;
            }
        }

        public static bool DownloadWavFile(string pServerName, string pLoginName, string pPassword, string pLocalFilePath,
                                           string pRemoteFileName, string pProxyLoginName, string pProxyPassword)
        {
            // Download has no argument checks, so an empty name or a bad local path surfaces as
            // the exception message stored in LastError.
            LastError = "";
            try
            {
                // The file at pLocalFilePath is written by the download, so a failed transfer can
                // leave a partial or missing file there.
                using (var client = NewClient(pLoginName, pPassword, pProxyLoginName, pProxyPassword))
                    client.DownloadFile(FileUrl(pServerName, pRemoteFileName), pLocalFilePath);
                return true;
            }
            catch (Exception ex)
            {
                LastError = "(error) downloading WAV file " + pRemoteFileName + " from " + pServerName + ":" + ex.Message;
                Logger.Log(LastError);
                return false;
            }
        }
    }
}
