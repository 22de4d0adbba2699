/*
 * Gives loggers info, warning and error helpers that put a timestamp in front of the message and
 * pass it to the one abstract Log method that subclasses implement.
 */
namespace ValbeVan.Common
{
    using System;
    using ValbeVan.Common.Enums;

    public abstract class AbstractMessageLogger : IMessageLogger
    {
        public abstract void Log(string message, LogType logType = LogType.Inf);

        public void LogInfo(string message) => Log(AddDateToMessage(message));

        public void LogWarning(string message) => Log(AddDateToMessage(message), LogType.Wrn);

        public void LogError(string message) => Log(AddDateToMessage(message), LogType.Err);

        /// <summary>
        /// A null or empty message gets no timestamp, so a null message reaches Log as an empty
        /// string.
        /// </summary>
        protected string AddDateToMessage(string message) => (string.IsNullOrEmpty(message) ? "" : DateTime.Now.ToString("yyy/MMM/dd HH:mm:ss - ")) + message;
    }
}
