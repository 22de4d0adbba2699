/*
 * Wires a service bus listener to a local data store: the constructor loads the store config,
 * opens a data service on its local connection, reads the business and outlet ids from it, and
 * builds the bus handler with them. Start and stop calls only pass through to that handler.
 */
using System;
using ValbeVan.Backup.Entities;
using ValbeVan.Common;
using ValbeVan.Objects;
using ValbeVan.Objects.Messaging;

namespace ValbeVan.Backup
{
    public class MessageHandler
    {
        private readonly StoreConfig _config;
        private readonly DataService _dataService;
        private readonly AppConfig _localConfig;
        private readonly ServiceBusHandler _eventHandler;
        public MessageHandler()
        {
            // Any exception from these steps is rethrown as an InvalidOperationException.
            try
            {
                _config = Tools.ConfigFile.Get();
                _dataService = new DataService(_config.LocalConnection);
                // This must run before the bus handler is built, because the handler is keyed by
                // these ids.
                _localConfig = _dataService.GetConfig();

                _eventHandler = new ServiceBusHandler(SystemConfig.CreateDefault().ServiceBusConnectionString, new OutletServiceBusInfo(_localConfig.BusinessId, _localConfig.OutletId), _dataService, new EventLogger());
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
