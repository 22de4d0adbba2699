using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValbeVan.Objects
{
    /// <summary>
    /// Logger class in charge of App Logging (Error, Debug, Important, Insert, Update, Delete etc)
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// List of Logs
        /// </summary>
        private readonly List<string> _logs;

        /// <summary>
        /// Name of Logging Folder
        /// </summary>
        private readonly string _folderName;

        /// <summary>
        /// Name of Logging File
        /// </summary>
        private readonly string _fileName;

        /// <summary>
        /// Prefix of Logging lines
        /// </summary>
        private readonly string _prefix;


        /// <summary>
        /// List of Logs
        /// </summary>
        public List<string> Logs { get { return _logs; } }

        /// <summary>
        /// Public Constructor
        /// </summary>
        /// <param name="folderName">Name of Logging Folder</param>
        /// <param name="fileName">Name of Logging File</param>
        /// <param name="prefix">Prefix of Logging lines</param>
        public Logger(string folderName, string fileName, string prefix = "")
        {
            _logs = new List<string>();
            _folderName = folderName;
            _fileName = fileName;
            // A non-empty prefix gets " - " appended. It is only used for console output, never in
            // saved lines.
            _prefix = string.IsNullOrEmpty(prefix) ? "" : prefix + " - ";
        }

        /// <summary>
        /// Adds an empty line to the lines to be Logged
        /// </summary>
        public void AddSpace()
        {
            LogLine("", false);
        }

        /// <summary>
        /// Adds an exception message to the lines to be Logged (with some style/structure)
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <param name="skipConsole">flag to skip consle output</param>
        public void LogLine(Exception ex, bool skipConsole = true)
        {
            // Unlike the string overload this skips the console by default, but the blank lines
            // around the block still go to the console.
            AddSpace();
            LogLine("************ Error! ************", skipConsole);
            LogLine(ex.Message, skipConsole);
            LogLine("_________________________________", skipConsole);
            LogLine(ex.ToString(), skipConsole);
            LogLine("********************************", skipConsole);
            AddSpace();
        }

        /// <summary>
        /// Adds a log message to the lines to be Logged (with some style and a timestamp)
        /// </summary>
        /// <param name="log">Log to append</param>
        /// <param name="skipConsole">flag to skip consle output</param>
        public void LogLine(string log, bool skipConsole = false)
        {
            //Enable Console 
            if (!skipConsole) { Console.WriteLine((string.IsNullOrEmpty(_prefix) ? "" : _prefix) + log); }
            // Empty lines are stored without a timestamp so spacer lines stay blank in the file.
            _logs.Add((string.IsNullOrEmpty(log) ? "" : DateTime.Now.ToString("yyy/MMM/dd HH:mm:ss - ")) + log);
        }

        /// <summary>
        /// Saves the Lines to be Logged into a text File and clears the lines that were saved
        /// </summary>
        public void SaveLog()
        {
            try
            {
                //Create folder and text file
                if (!Directory.Exists(_folderName ?? "")) { Directory.CreateDirectory(_folderName ?? ""); }
                // Folder and file name are joined directly, so the folder name must end with a
                // path separator. The file is opened for appending.
                using (var writer = new StreamWriter(_folderName + _fileName + ".txt", true))
                {
                    //Add Lines
                    _logs.ForEach(log =>
                    {
                        writer.WriteLine(log);
                    });

                    //Clear lines
                    _logs.Clear();
                }
            }
            catch (Exception ex)
            {
                //Add Space
                LogLine("");
                // On failure the buffered lines are kept and the error is added to them, so the
                // next SaveLog writes them all again.
                LogLine(ex.Message);
            }
        }

        /// <summary>
        /// Deletes Log files older than a day and leaves only recent files
        /// </summary>
        public void ClearStaleLog()
        {
            try
            {
                // Deletes every file in the folder created more than 24 hours ago, not only this
                // logger's file. Errors go to the buffer, not to disk.
                System.IO.Directory.GetFiles(_folderName).Select(f => new FileInfo(f)).Where(f => f.CreationTime < DateTime.Now.AddDays(-1)).ToList().ForEach(f => f.Delete());
            }
            catch (Exception ex)
            {
                //Log The Exception
                LogLine(ex.Message);
            }
        }
    }
}
