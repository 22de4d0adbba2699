/*
 * Provides abstract bases for sending and receiving bus events. Each base keeps the injected
 * settings for subclasses, which supply the actual transport by overriding Send or Receive.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValbeVan.Common.Events.Common;
using Clear.Common.ServiceBus;

namespace ValbeVan.Common
{
    public abstract class ServiceBusSender<TEvent> : IServiceBusSender<TEvent> where TEvent : IEvent
    {
        protected readonly IServiceBusSettings _settings;

        public ServiceBusSender(IServiceBusSettings settings)
        {
            this._settings = settings;
        }


        public abstract Task Send(TEvent eventMessage);

        /// <summary>
        /// The explicit interface form drops any message properties and forwards only the event.
        /// Calls made through IServiceBusSender therefore reach the subclass's Send without
        /// properties.
        /// </summary>
        Task IServiceBusSender<TEvent>.Send(TEvent eventMessage, params KeyValuePair<string, string>[] properties) => Send(eventMessage);
    }

    public abstract class ServiceBusReceiver<TEvent> : IServiceBusReceiver<TEvent> where TEvent : IEvent
    {
        protected readonly IServiceBusSettings _settings;

        public ServiceBusReceiver(IServiceBusSettings settings)
        {
            this._settings = settings;
        }

        public abstract Task<TEvent> Receive();
    }
}
