/*
 * Base for event handlers: a subclass gets the shared data context through the constructor and
 * implements Handle for one event type.
 */
using ValbeVan.Common.Abstractions;
using Clear.Common.ServiceBus;

namespace ValbeVan.Objects.Messaging
{
    public abstract class AbstractHandler<TEvent> where TEvent : IEvent
    {
        protected readonly IDataContext _dataContext;

        public AbstractHandler(IDataContext dataContext)
        {
            _dataContext = dataContext;
        }

        public abstract void Handle(TEvent theEvent);
    }
}
