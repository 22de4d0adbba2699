/*
 * Starts and stops Service Bus listening for one outlet. The constructor reads the local config
 * and the AppConfig outlet and business ids, then builds the bus handler with them, the data
 * service and the logger. Start and stop only forward to that handler.
 */
using ValbeVan.Common;
using ValbeVan.Objects;
using ValbeVan.Objects.Messaging;
using ValbeVan.Sync.Entities;
using System;

namespace ValbeVan.Sync
{
    public class MessageHandler
    {
        private readonly ServiceBusHandler _eventHandler;
        private readonly IMessageLogger _logger;

        public MessageHandler(IMessageLogger logger)
        {
            try
            {
                _logger = logger;

                var storeConfig = Tools.ConfigFile.Get();

                var dataContext = new DataService(storeConfig.LocalConnection);
                // With no AppConfig row this is null, so the next line throws, and the catch
                // rethrows it as InvalidOperationException.
                var outletIdentity = dataContext.QueryFirstOfDefault<OutletIdentity>("SELECT OutletId, BusinessId FROM AppConfig");

                _eventHandler = new ServiceBusHandler(SystemConfig.CreateDefault().ServiceBusConnectionString, new OutletServiceBusInfo(outletIdentity.BusinessId, outletIdentity.OutletId), dataContext, _logger);
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Failed to initialize message handler");
            }
        }

        public void StartListening()
        {
            _eventHandler.Start();
        }

        public void StopListening()
        {
            _eventHandler.Stop();
        }

    }
}
