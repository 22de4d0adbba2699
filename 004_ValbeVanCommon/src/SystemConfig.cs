/*
 * Holds the blob storage and service bus connection strings. Their private setters mean values can
 * be set only inside this class, which is done by CreateDefault.
 */
namespace ValbeVan.Common
{
    public class SystemConfig
    {
        #region Properties

        public string BlobStorageConnectionString { get; private set; }

        public string ServiceBusConnectionString { get; private set; }

        #endregion

        #region Static Methods

        /// <summary>
        /// Each call returns a new instance filled with the fixed connection strings below.
        /// </summary>
        public static SystemConfig CreateDefault()
        {
            return new SystemConfig
            {
                BlobStorageConnectionString = "DefaultEndpointsProtocol=https;AccountName=<account-name>;AccountKey=<account-key>;EndpointSuffix=core.windows.net",
                ServiceBusConnectionString = "Endpoint=sb://messaging-namespace.example/;SharedAccessKeyName=RootManageSharedAccessKey;SharedAccessKey=<shared-access-key>"
            };
        }

        #endregion
    }
}
