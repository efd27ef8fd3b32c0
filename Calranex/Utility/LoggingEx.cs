using System;
using System.IO;
using System.Linq;

namespace Calranex.Utility
{
    /// <summary>
    /// A side log written as CSV (for example the rows of an imported CSV file that could not be
    /// used, or the users that failed to import), in the folder given to the constructor.
    /// </summary>
    public class LoggingEx : IDisposable
    {
        private readonly string _folder;
        private StreamWriter _writer;

        public string CurrentLogFileName { get; private set; } = "";

        /// <param name="pFolder">Where the file goes; empty for the application's log folder.</param>
        public LoggingEx(string pFolder)
        {
            _folder = pFolder;
        }

        /// <summary>Starts a new file named after the prefix and server (and the time, unless told not to).</summary>
        public void StartLogging(string pPrefix, string pServerName, string fileSuffix = "csv", bool pAddTimeStampToName = true, string pHeaderLine = null)
        {
            StopLogging();
            CurrentLogFileName = pAddTimeStampToName
                ? Logger.GenerateLogFileName(pPrefix, pServerName, fileSuffix, _folder)
                : Path.Combine(string.IsNullOrEmpty(_folder) ? Path.GetDirectoryName(Logger.GenerateLogFileName(pPrefix, "", fileSuffix)) : _folder,
                               pPrefix + "_" + pServerName + "." + fileSuffix);
            _writer = new StreamWriter(CurrentLogFileName, false);
            if (pHeaderLine != null) _writer.WriteLine(pHeaderLine);
        }

        /// <summary>One CSV row: the values, quoted where they hold a comma, then the reason if one is given.</summary>
        public void LogAsCsv(string[] pValues, string pReason = null)
        {
            var values = pReason == null ? pValues : pValues.Concat(new[] { pReason }).ToArray();
            LogAsCsv(string.Join(",", values.Select(v => v.WrapWithQuotesIfContainsComman())));
        }

        public void LogAsCsv(string pLine)
        {
            if (_writer == null)
            {
                Logger.Log("(error) LogAsCsv called before StartLogging for " + CurrentLogFileName);
                return;
            }
            _writer.WriteLine(pLine);
        }

        public void FlushLogging() => _writer?.Flush();

        public void StopLogging()
        {
            _writer?.Dispose();
            _writer = null;
        }

        public void Dispose() => StopLogging();
    }
}
