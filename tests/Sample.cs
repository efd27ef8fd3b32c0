using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Import.Tests
{
    /// <summary>
    /// The sample data of stubs/sample in a fresh folder, with the Informix stand-in pointed at it.
    /// </summary>
    public static class Sample
    {
        public static readonly string RepoRoot = FindRepoRoot();

        private static string FindRepoRoot()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Import.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        /// <summary>
        /// The program reads HTMLTemplate.txt and WavTools\beep.wav beside its executable; under the
        /// test runner that is the test host's folder, so they are placed there.
        /// </summary>
        public static void PlaceProgramFilesBesideTheExecutable()
        {
            var folder = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            var source = Path.Combine(RepoRoot, "Calranex", "Unity", "Connection", "COBRASImport");
            Directory.CreateDirectory(Path.Combine(folder, "WavTools"));
            File.Copy(Path.Combine(source, "HTMLTemplate.txt"), Path.Combine(folder, "HTMLTemplate.txt"), true);
            File.Copy(Path.Combine(source, "WavTools", "beep.wav"), Path.Combine(folder, "WavTools", "beep.wav"), true);
        }

        /// <summary>Fresh wizard pages, no command-line switches, and the program's files beside it.</summary>
        public static void PrepareWizard()
        {
            WizardDriver.ResetPages();
            PlaceProgramFilesBesideTheExecutable();
            Calranex.Unity.Connection.COBRASImport.GlobalItems.CliArguments = new System.Collections.Generic.List<string>();
            Calranex.Unity.Connection.COBRASImport.GlobalItems.GetCliStrings();
        }

        /// <summary>A value from one of the sample's databases.</summary>
        public static object Query(string pDatabase, string pQuery)
        {
            using (var db = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + pDatabase))
            using (var cmd = new Mono.Data.Sqlite.SqliteCommand(pQuery, db))
            {
                db.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Makes the sample in a new folder and returns it; the program starts over in Briefcase mode with fresh pages.</summary>
        public static string Make()
        {
            Calranex.Unity.Connection.COBRASImport.GlobalItems.RestoreMode = Calranex.Unity.Connection.COBRASImport.COBRASRestoreType.Briefcase;
            Calranex.Unity.Connection.COBRASImport.GlobalItems.UserCancelationRequested = false;
            WizardDriver.ResetPages();
            var folder = Path.Combine(Path.GetTempPath(), "import-sample-" + Guid.NewGuid().ToString("N"));
            var run = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(RepoRoot, "stubs", "sample") + "\" \"" + folder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            run.StandardOutput.ReadToEnd();
            run.WaitForExit();
            Assert.Equal(0, run.ExitCode);
            Environment.SetEnvironmentVariable("IFX_STANDIN_DIR", folder);
            return folder;
        }

        /// <summary>Makes the sample, logs the program in to its server and opens its backup.</summary>
        public static string MakeAndOpen()
        {
            var folder = Make();
            string error;
            Assert.True(Calranex.Unity.Connection.COBRASImport.GlobalItems.CurrentConnectionServer.LoginDatabase("localhost", "administrator", "ecsbulab", null, out error), error);
            Assert.True(Calranex.Unity.Connection.COBRASImport.DirectoryBackupDatabaseFunctions.BackupDatabaseFilesPresent(Path.Combine(folder, "backup.mdb")));
            return folder;
        }
    }
}
