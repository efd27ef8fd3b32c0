using System;
using System.IO;
using Calranex.Unity.Connection.COBRASImport;
using Calranex.Unity.Connection.COBRASImport.RestoreHelpers;
using Calranex.Utility;
using Ionic.Zip;
using StandIn;
using Xunit;

namespace Import.Tests
{
    public class ServiceStandInTests
    {
        /// <summary>
        /// Writes 1044 random bytes to greeting.wav and returns its path; the fixed seed gives the
        /// same content on every run, and the tests only ever compare these bytes, never play or
        /// parse them.
        /// </summary>
        private static string MakeWav(string pFolder)
        {
            var path = Path.Combine(pFolder, "greeting.wav");
            var bytes = new byte[1044];
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void ArchiveHelperStopsAtTheLicenceCheckAndOpensAnAesArchiveBehindIt()
        {
            var folder = Sample.Make();
            var wav = MakeWav(folder);
            var archive = Path.Combine(folder, "backup.zip");
            using (var zip = new ZipFile())
            {
                // A password with WinZip AES-128 means the helper must decrypt the entry, not just
                // copy it out.
                zip.Password = "s3cret";
                zip.Encryption = EncryptionAlgorithm.WinZipAes128;
                // The entry is stored with forward slashes while the helper is asked for backslash
                // paths below, so the helper's lookups have to match across the two separators.
                zip.AddFile(wav, "Greetings").FileName = "Greetings/greeting.wav";
                zip.Save(archive);
            }

            // With the flag still clear, the constructor itself throws a plain Exception, so the
            // licence check runs before the archive is read.
            var refused = Assert.Throws<Exception>(() => new FileArchiveHelper(archive, "s3cret"));
            Assert.Contains("Unable to unlock ZIP component", refused.Message);

            Chilkat.ComponentLicence.UnlockedByTest = true;
            try
            {
                var restored = Path.Combine(folder, "restored.wav");
                using (var helper = new FileArchiveHelper(archive, "s3cret"))
                {
                    // The lookup accepts a leading backslash, while the extraction below is given
                    // the same path without one.
                    Assert.True(helper.FilePresentInArchive("\\Greetings\\greeting.wav"));
                    Assert.True(helper.ExtractFileFromArchive("Greetings\\greeting.wav", restored));
                }
                Assert.Equal(File.ReadAllBytes(wav), File.ReadAllBytes(restored));

                // A wrong password still lets the helper be built; extraction then reports failure
                // by returning false instead of throwing.
                using (var helper = new FileArchiveHelper(archive, "wrong"))
                    Assert.False(helper.ExtractFileFromArchive("Greetings\\greeting.wav", Path.Combine(folder, "bad.wav")));
            }
            finally
            {
                Chilkat.ComponentLicence.UnlockedByTest = false;
            }
        }

        [Fact]
        public void WavFilesGoUpToTheServerAndComeBackByteForByte()
        {
            var folder = Sample.Make();
            var wav = MakeWav(folder);
            // Nothing listens on 18081 yet, so the upload must fail and leave text in the static
            // LastError.
            Environment.SetEnvironmentVariable("CUC_FILE_SERVICE_PORT", "18081");
            Assert.False(ConnectionWAVFiles.UploadWavFile("localhost", "administrator", "ecsbulab", wav, "x.wav", "", "", false));
            Assert.NotEqual("", ConnectionWAVFiles.LastError);

            // The server saves uploaded files into its FilesFolder, which the assertions read
            // directly.
            using (var server = new StandInServer(Path.Combine(folder, "server"), 18081, 12025, 17993))
            {
                // LastError is passed as the assert message, so a failure shows its cause.
                Assert.True(ConnectionWAVFiles.UploadWavFile("localhost", "administrator", "ecsbulab", wav, "abc.wav", "", "", false), ConnectionWAVFiles.LastError);
                Assert.Equal(File.ReadAllBytes(wav), File.ReadAllBytes(Path.Combine(server.FilesFolder, "abc.wav")));

                var back = Path.Combine(folder, "back.wav");
                Assert.True(ConnectionWAVFiles.DownloadWavFile("localhost", "administrator", "ecsbulab", back, "abc.wav", "", ""), ConnectionWAVFiles.LastError);
                Assert.Equal(File.ReadAllBytes(wav), File.ReadAllBytes(back));

                Assert.False(ConnectionWAVFiles.UploadWavFile("localhost", "administrator", "wrong", wav, "abc.wav", "", "", false));
                // Only the last argument differs from the successful upload at 72, and that alone
                // makes this upload fail.
                Assert.False(ConnectionWAVFiles.UploadWavFile("localhost", "administrator", "ecsbulab", wav, "abc.wav", "", "", true));
            }
        }
    
        [Fact]
        public void GreetingComesFromTheArchiveBehindTheLicenceCheck()
        {
            // The queue below reads GlobalItems.CurrentConnectionServer, so this test relies on
            // MakeAndOpen leaving it usable.
            var folder = Sample.MakeAndOpen();
            var wav = MakeWav(folder);
            var archive = Path.Combine(folder, "backup.zip");
            using (var zip = new ZipFile())
            {
                // This archive has no password, so the helper at 100 is built without one.
                zip.AddFile(wav, "").FileName = "Greetings/sales_standard.wav";
                zip.Save(archive);
            }
            Environment.SetEnvironmentVariable("CUC_FILE_SERVICE_PORT", "18083");
            // The flag must be set before the FileArchiveHelper below is constructed, or its
            // constructor throws.
            Chilkat.ComponentLicence.UnlockedByTest = true;
            try
            {
                using (var server = new StandInServer(Path.Combine(folder, "server"), 18083, 12027, 17995))
                using (var helper = new FileArchiveHelper(archive))
                using (var streams = new RecordedStreams(GlobalItems.CurrentConnectionServer, null, helper))
                {
                    const string handler = "ch-2-0000-0000-0000-000000000000";
                    Assert.True(streams.AddStreamToProcessingQueue(StreamObjectType.Greeting,
                        "SELECT Greeting as StreamFile FROM CUC_GreetingStreams WHERE CallHandlerObjectId='" + handler + "' AND LanguageCode=1033",
                        UnityGreetingType.Standard, "Call Handler:Sales", handler, UnityObjectType.CallHandler, 1033, "Greetings\\sales_standard.wav"));
                    // Processing starts only after the queue is marked complete.
                    streams.FinishedAddingNewStreamsToProcessingQueue();
                    streams.StartProcessingStreamsQueue();
                    var deadline = DateTime.Now.AddSeconds(30);
                    // Waits on the task in 50 ms steps for at most 30 seconds, pumping Windows
                    // Forms messages between steps so work that needs the UI thread can go on.
                    while (!streams.StreamProcessingTask.Wait(50) && DateTime.Now < deadline)
                        System.Windows.Forms.Application.DoEvents();
                    // Fails here if the 30 second deadline ended the loop before the task
                    // finished.
                    Assert.True(streams.StreamProcessingTask.IsCompleted);

                    var uploaded = GlobalItems.CurrentConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(
                        "SELECT StreamFile FROM vw_greetingstreamfile WHERE CallHandlerObjectId=? AND LanguageCode=1033", false, "", handler);
                    Assert.Equal(File.ReadAllBytes(wav), File.ReadAllBytes(Path.Combine(server.FilesFolder, uploaded)));
                }
            }
            finally
            {
                Chilkat.ComponentLicence.UnlockedByTest = false;
            }
        }
    }
}
