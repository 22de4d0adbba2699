/*
 * An event logger whose base gets the source name "Backup", the last identifier that nameof
 * yields.
 */
using ValbeVan.Common;
using ValbeVan.Objects;

namespace ValbeVan.Backup
{
    public class EventLogger : BaseEventLogger, IMessageLogger
    {
        public EventLogger() : base(nameof(ValbeVan.Backup))
        {
        }
    }
}
