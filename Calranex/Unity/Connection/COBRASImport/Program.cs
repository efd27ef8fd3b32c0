/*
 * Starts the application: keeps the command-line arguments for later flag parsing, sets up visual
 * styles, then runs the remote login form as the main form, writing any exception that escapes the
 * message loop to the console.
 */
using System;
using System.Linq;
using Calranex.Utility;
using System.Windows.Forms;
using Calranex.Unity.Connection.COBRASImport.RestoreHelpers;


namespace Calranex.Unity.Connection.COBRASImport
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Set before any form runs, since GetCliStrings loops over this list and would throw
            // on a null one.
            GlobalItems.CliArguments = args.ToList();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                Application.Run(new FormRemoteLoginForm(""));
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
