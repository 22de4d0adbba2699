/*
 * Holds string key names in two groups: AppConfiguration names for settings such as the key vault
 * URI and service URLs, and KeyVault names for the API keys and the storage, service bus and
 * Cosmos connection strings.
 */
namespace ValbeVan.Common
{
    public static class Keys
    {
        public static class AppConfiguration
        {
            /// <summary>
            /// These constants are lookup names; the values they refer to are not in this code.
            /// </summary>
            public const string KeyVaultUri = "key-vault-uri";

            public const string CRMRoots = "valbevan-crm-api-urls";

            public const string PaymentRoots = "valbevan-payment-processor-urls";

            public const string AIDataUploadUrl = "valbevan-ai-data-upload-url";

            public const string CloudServiceSyncUrl = "valbevan-cloud-service-sync";
        }

        public static class KeyVault
        {
            /// <summary>
            /// Key names share a lowercase, hyphenated form, as do the configuration names above.
            /// </summary>
            public const string ValbeVanApiKey = "valbevan-api-key";

            public const string ZeptomailApiKey = "zeptomail-api-key";

            public const string MainStorageConnectionString = "storage-connection-string-main";

            public const string MainServiceBusConnectionString = "servicebus-connection-string-main";

            public const string MainCosmosDbConnectionString = "cosmos-connection-string-main";
        }
    }
}
