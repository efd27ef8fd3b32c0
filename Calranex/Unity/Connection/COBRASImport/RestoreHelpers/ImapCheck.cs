using System;
using Chilkat;
using Calranex.Unity.Connection.COBRASImport;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    
    //--This class is a helper class to check access to the Connection via IMAP

    public static class ImapCheck
    {
        #region Public Members

        public static bool CanConnectViaImap(bool pIncludeSecureMessages, ConnectionServer pConnectionServer)
        {
            Logger.Log("[debug] Entering CanConnectViaImap in ConnectionIMAPMessageFunctions.cs", true, false, false, true, false, false, false);
            using (Imap Imap = new Imap())
            {
                //--Attach and check access
                string ErrorReason;
                if (!AttachViaImap(pConnectionServer.DatabaseServerName, pConnectionServer.DatabaseLoginName, pConnectionServer.DatabaseLoginPassword, pIncludeSecureMessages, Imap, out ErrorReason))
                {
                    Logger.Log(String.Format("(error) Failed establishing IMAP connection for message backup.  Client error={0}", ErrorReason), true, true, false, false, false, false, false);
                    return false;
                }
                else
                {
                    Logger.Log("        IMAP connection established to target.", true, true, false, false, false, false, false);
                }
            }

            //--return success
            return true;
        }
        #endregion

        #region Internal Members

        internal static bool AttachViaImap(string pServerName, string pLoginName, string pPassword, bool pIncludeSecureMessages, Imap pImap, out string pErrorReason)
        {
            Logger.Log("[debug] Entering AttachViaImap in ConnectionIMAPMessageFunctions.cs", true, false, false, true, false, false, false);
            //--Clear the error reason
            pErrorReason = "";

            if (pImap == null)
            {
                pErrorReason = "Null pImap reference passed to AttachViaImap";
                return false;
            }

            //--Check to see if we are already connected
            if (pImap.IsConnected())
            {
                //--Disconnect
                pImap.Disconnect();
            }

            //--Register the imap object
            if (!pImap.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER"))
            {
                pErrorReason = "Failed registering the ChilKat software IMAP control in the ConnectionMessageBackupFunctions constructor ";
                return false;
            }

            //--Set up the connection parameters - always open over SSL, as the login below carries the super user's password
            pImap.Ssl = true;
            pImap.Port = 7993;

            //--Connect and login as the Unity super user - Please note to IMAP into Connection as super user you have to
            //  pre-append a hardcoded value to the generated password.
            if (!pImap.Connect(pServerName))
            {
                pErrorReason = "Failed to attach to Connection server on port 7993 for IMAP login in AttachViaImap. Client error=" + pImap.LastErrorText;
                return false;
            }

            //--This is the pre-append needed to successfully IMAP into the Connection server as super user
            string AuthString = "SUPERUSER_AUTH_PREFIX_PLACEHOLDER";

            //--Login into Connection with the password supplied
            if (!pImap.Login(pLoginName, (AuthString + pPassword)))
            {
                pErrorReason = "Failed to connect to Connection mailstore with super user IMAP access in AttachViaImap.  IMAP Client error=" + pImap.LastErrorText;
                return false;
            }

            //--return success
            return true;
        }

        #endregion
    }
}
