/*
 * Logging contract: Log takes a LogType defaulting to Inf; LogInfo, LogWarning and LogError take
 * only the message.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Common
{
    public interface IMessageLogger
    {
        void Log(string message, LogType logType = LogType.Inf);
        void LogInfo(string message);
        void LogWarning(string message);
        void LogError(string message);
    }
}
