/*
 * Message logger whose base class is constructed with the name "Sync".
 */
using ValbeVan.Common;
using ValbeVan.Objects;

namespace ValbeVan.Sync
{
    public class EventLogger : BaseEventLogger, IMessageLogger
    {
        public EventLogger() : base("Sync")
        {
        }
    }
}
