using ValbeVan.Common.Enums;

namespace ValbeVan.Common.Abstractions
{
    /// <summary>
    /// An interface for logging messages
    /// </summary>
    public interface IMessageLogger
    {
        /// <summary>
        /// Level defaults to information when none is passed.
        /// </summary>
        void Log(string message, LogType logType = LogType.Inf);
        void LogInfo(string message);
        void LogWarning(string message);
        void LogError(string message);
    }
}
