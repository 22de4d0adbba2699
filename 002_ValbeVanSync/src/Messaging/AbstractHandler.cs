/*
 * Base for handlers of one TEvent type: subclasses pass an IDataContext to the constructor, which
 * keeps it for their use, and implement Handle to process each event with a FileLogger.
 */
using Clear.Common.ServiceBus;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using ValbeVan.Common.Abstractions;
using ValbeVan.Sync.Core;
using ValbeVan.Sync.Data.Local;
using System.Threading.Tasks;

namespace ValbeVan.Sync.Messaging
{
    public abstract class AbstractHandler<TEvent> where TEvent : IEvent
    {
        protected readonly IDataContext _dataContext;

        public abstract Task Handle(TEvent theEvent, FileLogger fileLogger);

        protected AbstractHandler(IDataContext dataContext)
        {
            _dataContext = dataContext;
        }
    }
}
