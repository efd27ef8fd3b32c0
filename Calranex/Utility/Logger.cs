using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Calranex.Utility
{
    /// <summary>
    /// The application log: one text file per run (started on the first line written), the log box
    /// of the import page, and the error/warning/information callback that feeds the problem report.
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();
        private static StreamWriter _writer;
        private static RichTextBox _richTextBox;
        private static Action<string> _errorWarningInfoCallback;

        /// <summary>Set while the callback runs, so an error it logs itself does not call it again.</summary>
        [ThreadStatic]
        private static bool _inCallback;

        public static string ApplicationName = "COBRASImport";

        /// <summary>Debug lines and method entries are written only while this is set.</summary>
        public static bool DebugMode { get; set; }

        public static int ErrorCount { get; private set; }
        public static int WarningCount { get; private set; }
        public static string CurrentLogFileName { get; private set; } = "";

        /// <summary>
        /// A new file name in the log folder beside the executable: prefix, server and time stamp.
        /// </summary>
        public static string GenerateLogFileName(string pPrefix, string pServerName, string pSuffix, string pFolder = "")
        {
            var folder = string.IsNullOrEmpty(pFolder) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs") : pFolder;
            Directory.CreateDirectory(folder);
            var name = string.IsNullOrEmpty(pServerName) ? pPrefix : pPrefix + "_" + pServerName;
            return Path.Combine(folder, string.Format("{0}_{1:yyyyMMdd_HHmmss_fff}.{2}", name, DateTime.Now, pSuffix));
        }

        /// <summary>
        /// Writes a line to the log. A line starting "(error)" or "(warning)", or one flagged
        /// isError, is counted and handed to the error/warning/information callback.
        /// </summary>
        /// <param name="displayToUser">Show the line in the attached log box.</param>
        /// <param name="writeToFile">Write the line (with its time) to the log file.</param>
        /// <param name="skipWriteInGUILog">Keep the line out of the log box even when displayToUser is set.</param>
        /// <param name="testMsg">A debug line: written only in DebugMode.</param>
        /// <param name="isError">A line that must reach the user: counted as an error and handed to the callback.</param>
        /// <param name="blankLineBefore">Write an empty line first.</param>
        /// <param name="blankLineAfter">Write an empty line after.</param>
        /// <param name="useConsoleColor">Also write the line to the console, errors in red and warnings in yellow.</param>
        public static void Log(string pText, bool displayToUser = true, bool writeToFile = true, bool skipWriteInGUILog = false,
                               bool testMsg = false, bool isError = false, bool blankLineBefore = false, bool blankLineAfter = false,
                               bool useConsoleColor = false)
        {
            if (testMsg && !DebugMode) return;
            var text = pText ?? "";
            var isErrorLine = isError || text.TrimStart().StartsWith("(error)", StringComparison.OrdinalIgnoreCase);
            var isWarningLine = !isErrorLine && text.TrimStart().StartsWith("(warning)", StringComparison.OrdinalIgnoreCase);
            var lines = (blankLineBefore ? Environment.NewLine : "") + text + (blankLineAfter ? Environment.NewLine : "");
            Action<string> callback;
            lock (_lock)
            {
                if (isErrorLine) ErrorCount++;
                if (isWarningLine) WarningCount++;
                if (writeToFile)
                {
                    if (_writer == null)
                    {
                        CurrentLogFileName = GenerateLogFileName(ApplicationName, "", "log");
                        _writer = new StreamWriter(CurrentLogFileName, true) { AutoFlush = true };
                    }
                    _writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + lines);
                }
                callback = _errorWarningInfoCallback;
            }
            if (useConsoleColor)
            {
                Console.ForegroundColor = isErrorLine ? ConsoleColor.Red : isWarningLine ? ConsoleColor.Yellow : Console.ForegroundColor;
                Console.WriteLine(lines);
                Console.ResetColor();
            }
            if (displayToUser && !skipWriteInGUILog) AppendToRichTextBox(lines);
            if (callback != null && (isErrorLine || isWarningLine) && !_inCallback)
            {
                _inCallback = true;
                try
                {
                    callback(text);
                }
                finally
                {
                    _inCallback = false;
                }
            }
        }

        private static void AppendToRichTextBox(string pLine)
        {
            var box = _richTextBox;
            if (box == null || box.IsDisposed) return;
            if (box.InvokeRequired)
            {
                box.BeginInvoke(new Action<string>(AppendToRichTextBox), pLine);
                return;
            }
            box.AppendText(pLine + Environment.NewLine);
        }

        /// <summary>Debug line naming the method entered and the class (or the name) of its caller.</summary>
        public static void LogMethodEntry([CallerMemberName] string pMethodName = "", object pCaller = null)
        {
            Log(string.Format("[debug] Entering {0} on {1}", pMethodName, pCaller as string ?? pCaller?.GetType().Name), testMsg: true);
        }

        public static void LogMethodExit([CallerMemberName] string pMethodName = "", object pCaller = null)
        {
            Log(string.Format("[debug] Exiting {0} on {1}", pMethodName, pCaller as string ?? pCaller?.GetType().Name), testMsg: true);
        }

        public static void AttachRichTextEditControl(RichTextBox pRichTextBox)
        {
            _richTextBox = pRichTextBox;
        }

        public static void AttachErrorWarningInfoCallbackMethod(Action<string> pCallback)
        {
            _errorWarningInfoCallback = pCallback;
        }

        public static void ClearErrorAndWarningCounts()
        {
            lock (_lock)
            {
                ErrorCount = 0;
                WarningCount = 0;
            }
        }

        public static void FlushLogging()
        {
            lock (_lock) _writer?.Flush();
        }

        /// <summary>Closes the log file; the next line written starts a new one.</summary>
        public static void StopLogging()
        {
            lock (_lock)
            {
                _writer?.Dispose();
                _writer = null;
            }
        }
    }
}
