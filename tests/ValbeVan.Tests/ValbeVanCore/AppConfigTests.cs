using System.Linq;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class AppConfigTests
    {
        [Fact]
        public void GetGroups_ListsTheBooleanSettingsWithTheirValues()
        {
            var config = new AppConfig { EnableLoyalty = true, EnableWholeSale = false };

            var items = config.GetGroups().SelectMany(x => x.SettingItems).ToList();

            Assert.True(items.Single(x => x.Item == ConfigItem.EnableLoyalty).Value);
            Assert.False(items.Single(x => x.Item == ConfigItem.EnableWholeSale).Value);
            Assert.Equal("Enable Loyalty", items.Single(x => x.Item == ConfigItem.EnableLoyalty).Description);
            Assert.DoesNotContain(items, x => x.Item == ConfigItem.TaxRate);
        }
    }
}
