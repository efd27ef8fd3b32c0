using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Calranex.Utility
{
    /// <summary>
    /// Asks the application's home page for the newest version and tells the user.
    /// </summary>
    public static class ApplicationVersionCheck
    {
        /// <summary>
        /// Reads the page at pHomePageUrl and looks for "version x.y.z.w" on it. Tells the user when
        /// that is newer than this program; unless pOnlyTellIfNewer, also when it is not, or when the
        /// page could not be read.
        /// </summary>
        public static void CheckForUpdatedVersionBlocking(string pHomePageUrl, string pApplicationName, bool pOnlyTellIfNewer)
        {
            var current = new Version(Application.ProductVersion);
            string page;
            try
            {
                using (var client = new WebClient())
                    page = client.DownloadString(pHomePageUrl);
            }
            catch (Exception ex)
            {
                Logger.Log("(warning) could not check for a newer version at " + pHomePageUrl + ":" + ex.Message);
                if (!pOnlyTellIfNewer)
                    MessageBox.Show("Could not check for a newer version of " + pApplicationName + ": the page " + pHomePageUrl + " could not be reached.", pApplicationName);
                return;
            }

            var found = Regex.Match(page, @"version\s*(\d+\.\d+(\.\d+){0,2})", RegexOptions.IgnoreCase);
            if (found.Success && new Version(found.Groups[1].Value) > current)
                MessageBox.Show("A newer version of " + pApplicationName + " (" + found.Groups[1].Value + ") is available at " + pHomePageUrl, pApplicationName);
            else if (!pOnlyTellIfNewer)
                MessageBox.Show("You have the newest version of " + pApplicationName + " (" + current + ").", pApplicationName);
        }
    }
}
