/*
 * Holds secret values such as connection strings and API keys. A KeyVaultKey attribute tags each
 * property with its entry name, taken from the nested Keys class. IKeyVaultSettings exposes most
 * values with a public setter, offers ValbeVanGeminiConnectionString as a getter only, and does
 * not declare GeminiConnectionString at all. The key string, not the property name, ties each
 * property to its entry.
 */
using ClearTools.Abstraction.Attributes;

namespace Clear.Common.Settings
{
    public interface IKeyVaultSettings
    {
        /// <summary>
        /// Because these are setters on the interface, any holder of IKeyVaultSettings can
        /// overwrite the values at run time.
        /// </summary>
        string ServiceBusConnectionString { get; set; }
        string ZeptoMailApiKey { get; set; }
        string BulkSmsApiToken { get; set; }
        string MongoDbConnectionString { get; set; }
        string CosmosDbConnectionString { get; set; }
        string StorageConnectionString { get; set; }
        string ValbeVanApiKey { get; set; }
        string BulkSmsNigeriaConnectionString { get; set; }
        string ResendClientKey { get; set; }
        string SignalRConnectionString { get; set; }
        string SmsProviderConnectionString { get; set; }
        string SqlConnectionStringZallaro { get; set; }
        string SqlConnectionStringValbeVanCrm { get; set; }
        string SqlConnectionStringAttendance { get; set; }
        string Vas2NetConnectionString { get; set; }
        string WhatsAppConnectionString { get; set; }
        string ZeptoMailConnectionString { get; set; }
        string ClientAppValbeVanCrm { get; set; }
        string CloudFlareApiSettingsValbeVan { get; set; }
        string HydrogenPaymentSettings { get; set; }
        string PaymentProcessorFunctionKey { get; set; }
        string NotificationServiceConnectionString { get; set; }
        /// <summary>
        /// This member is getter-only to match the class's private setter. Declaring a setter here
        /// would stop KeyVaultSettings from compiling as an implementation.
        /// </summary>
        string ValbeVanGeminiConnectionString { get; }
    }

    public class KeyVaultSettings : IKeyVaultSettings
    {
        /// <summary>
        /// Each public setter here is required by the interface, so making one private breaks the
        /// implementation.
        /// </summary>
        [KeyVaultKey(Keys.ServiceBusConnectionString)]
        public string ServiceBusConnectionString { get; set; }

        [KeyVaultKey(Keys.ZeptoMailApiKey)]
        public string ZeptoMailApiKey { get; set; }

        [KeyVaultKey(Keys.BulkSmsApiToken)]
        public string BulkSmsApiToken { get; set; }

        [KeyVaultKey(Keys.MongoDbConnectionString)]
        public string MongoDbConnectionString { get; set; }

        [KeyVaultKey(Keys.CosmosDbConnectionString)]
        public string CosmosDbConnectionString { get; set; }

        [KeyVaultKey(Keys.StorageConnectionString)]
        public string StorageConnectionString { get; set; }

        [KeyVaultKey(Keys.ValbeVanApiKey)]
        public string ValbeVanApiKey { get; set; }

        [KeyVaultKey(Keys.BulkSmsNigeriaConnectionString)]
        public string BulkSmsNigeriaConnectionString { get; set; }

        [KeyVaultKey(Keys.ResendClientKey)]
        public string ResendClientKey { get; set; }

        [KeyVaultKey(Keys.SignalRConnectionString)]
        public string SignalRConnectionString { get; set; }

        [KeyVaultKey(Keys.SmsProviderConnectionString)]
        public string SmsProviderConnectionString { get; set; }

        [KeyVaultKey(Keys.SqlConnectionStringZallaro)]
        public string SqlConnectionStringZallaro { get; set; }

        [KeyVaultKey(Keys.SqlConnectionStringValbeVanCrm)]
        public string SqlConnectionStringValbeVanCrm { get; set; }
       
        [KeyVaultKey(Keys.SqlConnectionStringAttendance)]
        public string SqlConnectionStringAttendance { get; set; }

        [KeyVaultKey(Keys.Vas2NetConnectionString)]
        public string Vas2NetConnectionString { get; set; }
       
        [KeyVaultKey(Keys.WhatsAppConnectionString)]
        public string WhatsAppConnectionString { get; set; }

        [KeyVaultKey(Keys.ZeptoMailConnectionString)]
        public string ZeptoMailConnectionString { get; set; }

        [KeyVaultKey(Keys.ClientAppValbeVanCrm)]
        public string ClientAppValbeVanCrm { get; set; }

        /// <summary>
        /// The property name ends in ValbeVan but the key constant and the vault name do not; match
        /// by the key string.
        /// </summary>
        [KeyVaultKey(Keys.CloudFlareApiSettings)]
        public string CloudFlareApiSettingsValbeVan { get; set; }

        [KeyVaultKey(Keys.HydrogenPaymentSettings)]
        public string HydrogenPaymentSettings { get; set; }

        [KeyVaultKey(Keys.PaymentProcessorFunctionKey)]
        public string PaymentProcessorFunctionKey { get; set; }

        [KeyVaultKey(Keys.NotificationServiceConnectionString)]
        public string NotificationServiceConnectionString { get; set; }

        /// <summary>
        /// This property is not declared on IKeyVaultSettings, so code that holds only the
        /// interface cannot read it and needs the concrete KeyVaultSettings instead.
        /// </summary>
        [KeyVaultKey(Keys.GeminiConnectionString)]
        public string GeminiConnectionString { get; private set; }

        /// <summary>
        /// Its key differs from GeminiConnectionString's only by the valbevan- prefix, so the two
        /// properties are tagged with separate entries.
        /// </summary>
        [KeyVaultKey(Keys.ValbeVanGeminiConnectionString)]
        public string ValbeVanGeminiConnectionString { get; private set; }


        public static class Keys
        {
            /// <summary>
            /// Each constant is used by one attribute above. A typo here changes which entry a
            /// property is tagged with while the property name stays the same, so the mistake does
            /// not show at compile time.
            /// </summary>
            public const string ServiceBusConnectionString = "servicebus-connection-string-main";
            public const string ZeptoMailApiKey = "zeptomail-api-key";
            public const string BulkSmsApiToken = "bulksms-api-token";

            public const string MongoDbConnectionString = "mongodb-connection-string";
            /// <summary>
            /// The -main suffix is part of the entry name, so the same string without it would name
            /// a different entry.
            /// </summary>
            public const string CosmosDbConnectionString = "cosmos-connection-string-main";
            public const string StorageConnectionString = "storage-connection-string-main";

            public const string ValbeVanApiKey = "valbevan-api-key";
            public const string BulkSmsNigeriaConnectionString = "bulksmsnigeria-connection-string";
            public const string ResendClientKey = "resend-client-key";

            /// <summary>
            /// The SignalR key is tied to the zallaro name, the same suffix used by the zallaro
            /// SQL key.
            /// </summary>
            public const string SignalRConnectionString = "signalr-connection-string-zallaro";
            public const string SmsProviderConnectionString = "smsprovider-connection-string";
            /// <summary>
            /// These three SQL keys share a prefix and differ only in their suffix, so a copied
            /// line for a new database needs its suffix changed.
            /// </summary>
            public const string SqlConnectionStringZallaro = "sql-connection-string-zallaro";
            public const string SqlConnectionStringValbeVanCrm = "sql-connection-string-valbevancrm";
            public const string SqlConnectionStringAttendance = "sql-connection-string-attendance";

            public const string Vas2NetConnectionString = "vas2net-connection-string";
            public const string WhatsAppConnectionString = "whatsapp-connection-string";
            public const string ZeptoMailConnectionString = "zeptomail-connection-string";

            public const string ClientAppValbeVanCrm = "client-app-valbevancrm";
            public const string CloudFlareApiSettings = "cloudflare-api-settings";
            public const string HydrogenPaymentSettings = "hydrogen-payment-settings";
            public const string PaymentProcessorFunctionKey = "payment-processor-function-key";
            public const string NotificationServiceConnectionString = "notification-service-connection-string";

            /// <summary>
            /// These two keys are tagged on different properties, and only the second is reachable
            /// through the interface.
            /// </summary>
            public const string GeminiConnectionString = "gemini-connection-string";
            public const string ValbeVanGeminiConnectionString = "valbevan-gemini-connection-string";
        }
    }
}
