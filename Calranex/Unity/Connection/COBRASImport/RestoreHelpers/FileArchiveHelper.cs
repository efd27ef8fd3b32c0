using System;
using System.IO;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers {
    /// <summary>
    /// Opens an existing archive to look up and extract saved files. Dispose writes the archive
    /// back and closes it.
    /// </summary>
    public class FileArchiveHelper : IDisposable {
        private readonly Chilkat.Zip _zipArchive = new Chilkat.Zip();

        /// <summary>
        /// Goes up only when a constructor finishes and down only in the finalizer. It therefore
        /// counts instances that have not yet been finalized, whether or not they were disposed.
        /// </summary>
        public static int ClassCount;

        public string PathToLocalZip { get; private set; }

        /// <summary>
        /// Constructor used for handling zip archives of files and compressing them.
        /// </summary>
        /// <param name="pPathToZip"></param>
        /// <param name="pArchivePassword"></param>
        public FileArchiveHelper(string pPathToZip, string pArchivePassword = "") {
            Utility.Logger.Log("[debug] Entering FileArchiveHelper  constructor in FileArchive.exe", true, true, false, true);
            // Unlocking must come before any other zip call. Every failure in this constructor is
            // logged and then thrown, so callers never get a helper whose archive is not open.
            if (!_zipArchive.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER")) {
                Utility.Logger.Log("(error) unable to register ChilKat ZIP component in FileArchiveHelper:" +
                                   _zipArchive.LastErrorText, true, true, false, false, true);
                throw new Exception("Unable to unlock ZIP component library in FileArchiveHelper constructor.");
            }
            // check for null or == string.empty
            if (string.IsNullOrEmpty(pPathToZip) || !File.Exists(pPathToZip)) {
                Utility.Logger.Log("(error) Path to zip passed to FileArchiveHelper constructor is not valid:" +
                                   pPathToZip);
                throw new ArgumentException(
                    "Path to zip passed to FileArchiveHelper constructor is not valid:" + pPathToZip);
            }

            // Try and open the archive
            if (!OpenExistingArchive(pPathToZip, pArchivePassword)) {
                Utility.Logger.Log("(error) failed to open ZIP file archive for greeting in FileArchiveHelper" +
                                   _zipArchive.LastErrorText);
                throw new Exception("(error) failed to open ZIP file archive for greeting in FileArchiveHelper" +
                                    _zipArchive.LastErrorText);
            }

            // Reached only after the unlock, the path check and the open all succeed.
            ClassCount++;
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the object, not when Dispose is called.
        /// </summary>
        ~FileArchiveHelper() {
            ClassCount--;
        }

        public void Dispose() {
            if (_zipArchive != null) {
                // Writes pending changes back to the file before the component is released.
                _zipArchive.WriteZipAndClose();
                _zipArchive.Dispose();
            }
        }

        /// <summary>
        /// Check for the presence of a specific file in the archive.
        /// </summary>
        /// <param name="strFullPath"></param>
        /// <returns></returns>
        public bool FilePresentInArchive(string strFullPath) {
            // Turns slashes into backslashes and strips leading backslashes, so "/Greetings/1.wav"
            // is looked up as "Greetings\1.wav". ExtractFileFromArchive does no such normalising.
            string strSubPath = strFullPath.Replace("/", "\\").TrimStart('\\');

            if (_zipArchive.GetEntryByName(strSubPath) != null) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Extract the previously saved greeting from the zip earchive, fullpath should be in exact
        /// same backslah layout as when it was saved.
        /// </summary>
        /// <param name="pFileNameInArchive"></param>
        /// <param name="pPathToRestoreFileTo"></param>
        /// <returns></returns>
        public bool ExtractFileFromArchive(string pFileNameInArchive, string pPathToRestoreFileTo) {
            //Check for empty strings
            if (string.IsNullOrEmpty(pFileNameInArchive)) {
                Utility.Logger.Log("(error) empty file name passed to ExtractFileFromArchive");
                return false;
            }

            if (string.IsNullOrEmpty(pPathToRestoreFileTo)) {
                Utility.Logger.Log("(error) empty restore path passed to ExtractFileFromArchive");
                return false;
            }

            // Check for file in the backup zip archive
            Chilkat.ZipEntry zipEntry = _zipArchive.GetEntryByName(pFileNameInArchive);

            // Falls back to the same name with "Temp" prepended. For example, "\a.wav" is also
            // searched for as "Temp\a.wav".
            if (zipEntry == null) {
                zipEntry = _zipArchive.GetEntryByName("Temp" + pFileNameInArchive);
                if (zipEntry == null) {
                    Utility.Logger.Log("(warning) file not found in ZIP archive:" + pFileNameInArchive);
                    return false;
                }
            }

            //Extract into new location
            zipEntry.FileName = pPathToRestoreFileTo;
            // The entry is renamed to the target path and extracted into that path's parent
            // directory. The target must have a parent directory: Directory.GetParent returns null
            // for a root path, and the ToString call would then throw.
            if (zipEntry.ExtractInto(Directory.GetParent(pPathToRestoreFileTo).ToString())) {
                return true;
            }

            Utility.Logger.Log("(error) extracting file in ExtractFileFromArchive:" + _zipArchive.LastErrorText);
            return false;
        }

        /// <summary>
        /// Helper method for opening the existing zip archive
        /// </summary>
        /// <param name="pPathToExistingArchive"></param>
        /// <param name="pPassword"></param>
        /// <returns></returns>
        private bool OpenExistingArchive(string pPathToExistingArchive, string pPassword = "") {
            Utility.Logger.Log("[debug] Entering OpenExistingArchive on FileArchive.cs", true, true, false, true);

            // Check to make sure the passed in variable was not null
            if (string.IsNullOrEmpty(pPathToExistingArchive)) {
                Utility.Logger.Log("(error) invalid empty path passed into FileArchive creation routine on FileArchive.",
                                   true, true, false, false, true);
                return false;
            }
            // Check to make sure the passed in path is a valid path
            if (!File.Exists(pPathToExistingArchive)) {
                Utility.Logger.Log("(error) invalid path passed into OpenExistingArchive on FileArchive:" +
                                   pPathToExistingArchive, true, true, false, false, true);
                return false;
            }

            // Try and open the archive
            if (!_zipArchive.OpenZip(pPathToExistingArchive)) {
                Utility.Logger.Log("(error) failed to open ZIP archive in OpenExistingArchive on FileArchive.  Path=" +
                                   pPathToExistingArchive + ", error=" + _zipArchive.LastErrorText);
                return false;
            }

            // Set only after the open succeeds, so a failed open leaves the property unset.
            PathToLocalZip = pPathToExistingArchive;

            // An empty password means no password is set.
            if (!string.IsNullOrEmpty(pPassword)) {
                _zipArchive.SetPassword(pPassword);
            }
            //!Note: by default don't compress wav files, as it is slow and they don't compress well anyway!
            try {
                // Marks wav entries to be stored uncompressed. Any exception from WriteZip here
                // counts as a failed open, which makes the constructor throw.
                _zipArchive.AddNoCompressExtension("wav");
                _zipArchive.WriteZip();
            } catch (Exception e) {
                Utility.Logger.Log("(error) in OpenExistingArchive on Archive.cs:" + e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes out and closes the zip archive.
        /// </summary>
        /// <returns></returns>
        public bool CloseArchive() {
            bool returnValue = false;
            Utility.Logger.Log("[debug] Entering CloseArchive on FileArchive.cs", true, true, false, true);

            if (_zipArchive == null) {
                Utility.Logger.Log("(error) ZIP component not initalized in bAddFilesToArchive on FileArchive for " +
                                   PathToLocalZip);
                return false;
            }

            if (!_zipArchive.IsUnlocked()) {
                Utility.Logger.Log("(error) ZIP component not unlocked in bAddFilesToArchive on FileArchive for " +
                                   PathToLocalZip);
                return false;
            }

            // An archive with no entries is closed without being written. Otherwise it is written
            // and closed, and false is returned only if that write fails.
            if (_zipArchive.FileCount > 0) {
                if (!_zipArchive.WriteZipAndClose()) {
                    Utility.Logger.Log(
                        "(error) writing and closing ZIP archive in CloseArchive on FileArchive for " +
                        PathToLocalZip + ":" + _zipArchive.LastErrorText, true, true, false, false, true);
                } else {
                    returnValue = true;
                }
            } else {
                _zipArchive.CloseZip();
                returnValue = true;
            }

            // The component is disposed whichever branch ran, so the archive cannot be used after
            // CloseArchive.
            _zipArchive.Dispose();
            return returnValue;
        }
    }
}
