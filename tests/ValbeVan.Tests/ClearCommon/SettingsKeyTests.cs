using System.Reflection;
using Clear.Common.Settings;
using ClearTools.Abstraction.Attributes;
using Xunit;

namespace ValbeVan.Tests.ClearCommon
{
    public class SettingsKeyTests
    {
        [Fact]
        public void Properties_MapToTheirStoreNames()
        {
            var vault = typeof(KeyVaultSettings).GetProperty(nameof(KeyVaultSettings.CloudFlareApiSettingsValbeVan)).GetCustomAttribute<KeyVaultKeyAttribute>();
            var config = typeof(AppConfigurationSettings).GetProperty(nameof(AppConfigurationSettings.KeyVaultUrl)).GetCustomAttribute<AppConfigurationKeyAttribute>();
            var flag = typeof(AppConfigurationSettings).GetProperty(nameof(AppConfigurationSettings.ValbeVanEnableAIAnalyst)).GetCustomAttribute<FeatureFlagAttribute>();

            Assert.Equal("cloudflare-api-settings", vault.Key);
            Assert.Equal("key-vault-uri", config.Key);
            Assert.Equal("ValbeVan.EnableAIAnalyst", flag.Name);
        }
    }
}
