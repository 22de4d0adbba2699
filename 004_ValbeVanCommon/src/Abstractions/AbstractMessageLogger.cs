/*
 * Leaves the actual output to subclasses through Log, while LogInfo, LogWarning and LogError add a
 * local timestamp and fix the level.
 */
using ValbeVan.Common.Enums;
using System;

namespace ValbeVan.Common.Abstractions
{
    /// <summary>
    /// A base message log that attaches time stamp infront of logged messages
    /// </summary>
    public abstract class AbstractMessageLogger : IMessageLogger
    {
        public abstract void Log(string message, LogType logType = LogType.Inf);

        public void LogInfo(string message) => Log(AddDateToMessage(message), LogType.Inf);

        public void LogWarning(string message) => Log(AddDateToMessage(message), LogType.Wrn);

        public void LogError(string message) => Log(AddDateToMessage(message), LogType.Err);

        /// <summary>
        /// A null or empty message gets no timestamp and comes back empty. Otherwise the prefix
        /// gives the year, the abbreviated month name, the day and the 24-hour time, ending in a
        /// dash. Calling Log directly skips the prefix.
        /// </summary>
        protected string AddDateToMessage(string message)
        {
            return (string.IsNullOrEmpty(message) ? "" : DateTime.Now.ToString("yyy/MMM/dd HH:mm:ss - ")) + message;
        }
    }
}
