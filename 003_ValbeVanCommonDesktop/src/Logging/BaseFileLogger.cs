/*
 * Buffers log lines in memory and writes them to a text file through an IFileProvider. Lines are
 * also echoed to a console that subclasses define through WriteToConsole. Each LogLine call adds a
 * timestamped entry to the shared _logs list, and SaveLog writes that list and empties it only
 * when the write succeeds. Errors from saving or clearing are logged back into the same buffer
 * rather than thrown.
 */
using ValbeVan.Common.Desktop.Abstractions;
using System;
using System.Collections.Generic;

namespace ValbeVan.Common.Desktop.Logging
{
    public abstract class BaseFileLogger : IFileLogger
    {
        protected readonly List<string> _logs;
        protected readonly string _folderName;
        protected readonly string _fileName;
        protected readonly string _prefix;
        private readonly IFileProvider _fileProvider;

        public abstract void WriteToConsole(string log);

        public List<string> Logs => _logs;


        public BaseFileLogger(string folderName, string fileName, IFileProvider fileProvider, string prefix = "")
        {
            _logs = new List<string>();
            _folderName = folderName;
            _fileName = EnsureTxtExtention(fileName);
            // A prefix "Svc" becomes "Svc - " on console lines; buffered lines never carry it.
            _prefix = String.IsNullOrEmpty(prefix) ? "" : $"{prefix} - ";
            _fileProvider = fileProvider;
        }

        #region Helpers

        private string EnsureTxtExtention(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return "log.txt";
            }
            // A null or empty name becomes "log.txt", "app" becomes "app.txt", and "app.TXT" is
            // kept as it is.
            return fileName.EndsWith(".txt", StringComparison.OrdinalIgnoreCase) ? fileName : (fileName + ".txt");
        }

        #endregion

        public void AddSpace()
        {
            // Always echoes to the console and adds a blank entry with no timestamp.
            LogLine(string.Empty, false);
        }

        public void LogLine(Exception ex, bool skipConsole = true)
        {
            AddSpace();
            LogLine("************ Error! ************", skipConsole);
            LogLine(ex.Message, skipConsole);
            LogLine("_________________________________", skipConsole);
            LogLine(ex.ToString(), skipConsole);
            LogLine("********************************", skipConsole);
            AddSpace();
        }

        public void LogLine(string log, bool skipConsole = false)
        {
            if (!skipConsole)
            {
                WriteToConsole(String.IsNullOrEmpty(_prefix) ? log : $"{_prefix}{log}");
            }
            _logs.Add((String.IsNullOrEmpty(log) ? "" : DateTime.Now.ToString("yyy/MMM/dd HH:mm:ss - ")) + log);
        }

        public void SaveLog()
        {
            try
            {
                _fileProvider.CreateDirectory(_folderName);
                _fileProvider.WriteTexts(_folderName, _fileName, true, _logs.ToArray());
                // The buffer is cleared only after a successful write. On failure the lines stay
                // and are written on the next SaveLog together with the error message.
                _logs.Clear();
            }
            catch (Exception ex)
            {
                LogLine(String.Empty, false);
                LogLine(ex.Message, false);
            }
        }

        public void ClearStaleLog()
        {
            try
            {
                _fileProvider.ClearFileInFolder(_folderName);
            }
            catch (Exception ex)
            {
                LogLine(ex.Message, false);
            }
        }
    }
}
