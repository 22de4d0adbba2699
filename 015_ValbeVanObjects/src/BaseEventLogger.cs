/*
 * Writes log messages to a Windows event log whose name is the given name. It tries to register
 * the event source first and maps the shared log types to event entry types.
 */
namespace ValbeVan.Objects
{
    using ValbeVan.Common;
    using System.Diagnostics;

    /// <summary>
    /// Logs to a Windows event log named after the caller, under the source "ValbeVan.{name}".
    /// </summary>
    public abstract class BaseEventLogger : AbstractMessageLogger, IMessageLogger
    {
        private readonly EventLog _eventLog;

        public BaseEventLogger(string name)
        {
            string source = $"ValbeVan.{name}";

            try
            {
                // Any failure while checking or creating the source is swallowed, so construction
                // always succeeds even when the source could not be registered.
                if (!EventLog.SourceExists(source))
                {
                    EventLog.CreateEventSource(source, name);
                }
            }
            catch { }

            _eventLog = new EventLog { Source = source, Log = name };

        }

        public override void Log(string message, Common.Enums.LogType logType = Common.Enums.LogType.Inf)
        {
            // Write failures are swallowed, so Log never throws to the caller, and a message that
            // fails to write is lost.
            try
            {
                _eventLog.WriteEntry(message, GetEventLogType(logType));
            }
            catch
            {
            }
        }
        private static EventLogEntryType GetEventLogType(Common.Enums.LogType logType)
        {
            switch (logType)
            {
                case Common.Enums.LogType.Inf:
                    return EventLogEntryType.Information;
                case Common.Enums.LogType.Wrn:
                    return EventLogEntryType.Warning;
                case Common.Enums.LogType.Err:
                    return EventLogEntryType.Error;
                // Any LogType value not listed above falls back to Information.
                default:
                    return EventLogEntryType.Information;
            }
        }
    }
}
