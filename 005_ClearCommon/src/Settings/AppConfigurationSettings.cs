/*
 * Holds app configuration values and feature flags. Each property is tagged with the key or flag
 * name it belongs to, and those names are constants in the nested Keys and Keys.Flags classes.
 * IAppConfigurationSettings exposes the nine string values read-only and leaves out the three
 * flags. KeyVaultUrl is tagged with Keys.KeyVaultUri, so the property name and the constant name
 * differ.
 */
using ClearTools.Abstraction.Attributes;

namespace Clear.Common.Settings
{
    public interface IAppConfigurationSettings
    {
        string KeyVaultUrl { get; }
        string CRMRoots { get; }
        string PaymentRoots { get; }
        string PaymentProcessorBaseUrl { get; }
        string PaymentGatewayBaseUrl { get; }
        string AIDataUploadUrl { get; }
        string CloudServiceSyncUrl { get; }
        string ValbeVanStorageDetails { get; }
        string NotificationServiceTopicName { get; }
    }

    public class AppConfigurationSettings : IAppConfigurationSettings
    {
        // ------------------
        // Config
        // ------------------

        [AppConfigurationKey(Keys.KeyVaultUri)]
        public string KeyVaultUrl { get; private set; }

        /// <summary>
        /// With private setters, no code outside this class can assign these properties directly,
        /// and holders of the interface get getters only.
        /// </summary>
        [AppConfigurationKey(Keys.CRMRoots)]
        public string CRMRoots { get; private set; }

        [AppConfigurationKey(Keys.PaymentRoots)]
        public string PaymentRoots { get; private set; }

        [AppConfigurationKey(Keys.PaymentProcessorBaseUrl)]
        public string PaymentProcessorBaseUrl { get; private set; }

        [AppConfigurationKey(Keys.PaymentGatewayBaseUrl)]
        public string PaymentGatewayBaseUrl { get; private set; }

        [AppConfigurationKey(Keys.AIDataUploadUrl)]
        public string AIDataUploadUrl { get; private set; }

        /// <summary>
        /// The key constant ends in cloud-service-sync, without the -url suffix that the other URL
        /// keys carry.
        /// </summary>
        [AppConfigurationKey(Keys.CloudServiceSyncUrl)]
        public string CloudServiceSyncUrl { get; private set; }

        [AppConfigurationKey(Keys.ValbeVanStorageDetails)]
        public string ValbeVanStorageDetails { get; private set; }

        [AppConfigurationKey(Keys.NotificationServiceTopicName)]
        public string NotificationServiceTopicName { get; private set; }


        // ------------------
        // Flags
        // ------------------

        [FeatureFlag(Keys.Flags.ValbeVanEnableAIBusinessInsights)]
        public bool ValbeVanEnableAIBusinessInsights { get; private set; }

        /// <summary>
        /// Feature flags are read by flag name, not by configuration key, and follow the
        /// "ValbeVan." dotted naming.
        /// </summary>
        [FeatureFlag(Keys.Flags.ValbeVanEnableAIAnalyst)]
        public bool ValbeVanEnableAIAnalyst { get; private set; }

        /// <summary>
        /// Like the other flags this is a bool, so a flag that is never set reads as false.
        /// </summary>
        [FeatureFlag(Keys.Flags.ValbeVanEnableBrowserAccess)]
        public bool ValbeVanEnableBrowserAccess { get; private set; }


        // ------------------
        // Keys
        // ------------------
        public static class Keys
        {
            /// <summary>
            /// Keys are lowercase and hyphenated. Seven of the nine carry a valbevan- prefix;
            /// KeyVaultUri and NotificationServiceTopicName do not.
            /// </summary>
            public const string KeyVaultUri = "key-vault-uri";
            public const string CRMRoots = "valbevan-crm-api-urls";
            public const string PaymentRoots = "valbevan-payment-processor-urls";
            public const string PaymentProcessorBaseUrl = "valbevan-payment-processor-base-url";
            public const string PaymentGatewayBaseUrl = "valbevan-payment-gateway-base-url";
            public const string AIDataUploadUrl = "valbevan-ai-data-upload-url";
            public const string CloudServiceSyncUrl = "valbevan-cloud-service-sync";
            public const string ValbeVanStorageDetails = "valbevan-storage-details";
            public const string NotificationServiceTopicName = "notification-service-topic-name";

            public static class Flags
            {
                /// <summary>
                /// The flag attributes above take these constants by reference, so editing a string
                /// here moves the matching bool to a different flag name with no compile error.
                /// </summary>
                public const string ValbeVanEnableAIBusinessInsights = "ValbeVan.EnableAIBusinessInsights";
                public const string ValbeVanEnableAIAnalyst = "ValbeVan.EnableAIAnalyst";
                public const string ValbeVanEnableBrowserAccess = "ValbeVan.EnableBrowserAccess";
            }
        }
    }
}
