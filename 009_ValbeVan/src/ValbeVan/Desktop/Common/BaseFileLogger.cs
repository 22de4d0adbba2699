/*
 * Buffers timestamped log lines in memory and hands them to an IFileProvider for a chosen folder
 * and file when SaveLog is called. Subclasses decide how lines are echoed to the console. The
 * prefix marks only console output, while buffered lines carry a timestamp instead.
 */
using System;
using System.Collections.Generic;

namespace ValbeVan.Desktop.Common
{
    public abstract class BaseFileLogger : IFileLogger
    {
        protected readonly List<string> _logs;
        protected readonly string _folderName;
        protected readonly string _fileName;
        protected readonly string _prefix;
        private readonly IFileProvider _fileProvider;

        public List<string> Logs => _logs;

        public BaseFileLogger(string folderName, string fileName, IFileProvider fileProvider, string prefix = "")
        {
            _logs = new List<string>();
            _folderName = folderName;
            _fileName = EnsureTxtExtention(fileName);
            // A prefix such as "Sync" is stored as "Sync - ", and an empty prefix stays empty.
            _prefix = string.IsNullOrEmpty(prefix) ? string.Empty : prefix + " - ";
            _fileProvider = fileProvider;
        }

        /// <summary>
        /// "report" becomes "report.txt", "a.TXT" is kept as is, and a null or empty name becomes
        /// "log.txt".
        /// </summary>
        private string EnsureTxtExtention(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return "log.txt";

            if (fileName.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
                return fileName;

            return fileName + ".txt";
        }
        public void AddSpace() => LogLine("", false);
        /// <summary>
        /// By default, exception details go only to the buffer, but the blank separator lines from
        /// AddSpace are always sent to the console as well.
        /// </summary>
        public void LogLine(Exception ex, bool skipConsole = true)
        {
            AddSpace();
            LogLine("************ Error! ************", skipConsole);
            LogLine(ex.Message, skipConsole);
            LogLine($"_________________________________", skipConsole);
            LogLine(ex.ToString(), skipConsole);
            LogLine($"********************************", skipConsole);
            AddSpace();
        }
        public void LogLine(string log, bool skipConsole = false)
        {
            if (!skipConsole)
                WriteToConsole(string.IsNullOrEmpty(_prefix) ? log : _prefix + log);

            // Blank lines are stored without a timestamp so they stay empty in the file.
            _logs.Add((string.IsNullOrEmpty(log) ? "" : $"{DateTime.Now:yyy/MMM/dd HH:mm:ss}" + " - ") + log);
        }
        /// <summary>
        /// The buffer is cleared only after the write succeeds. On failure, the lines stay buffered
        /// for the next call and the error message is added after them.
        /// </summary>
        public void SaveLog()
        {
            try
            {
                _fileProvider.CreateDirectory(_folderName);
                _fileProvider.WriteTexts(_folderName, _fileName, true, _logs.ToArray());
                _logs.Clear();
            }
            catch (Exception ex)
            {
                LogLine("", false);
                LogLine(ex.Message, false);
            }
        }

        /// <summary>
        /// This method must be called before you start to write to the log, so as to remove stale/old logs that might have been left hanging
        /// </summary>
        public void ClearStaleLog()
        {
            try { _fileProvider.ClearFileInFolder(_folderName); }
            catch (Exception ex) { LogLine(ex.Message, false); }
        }

        public abstract void WriteToConsole(string log);
    }
}
