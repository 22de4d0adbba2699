using System;
using System.Linq;
using System.Reflection;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Permit;
using ValbeVan.Permit.Models;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class MenuProviderTests
    {
        // The licence as the program holds it once its check has passed. Its options and download
        // record come from a key, and no key is made here, so they are set on the object directly.
        private static License CheckedLicense()
        {
            var date = new DateTime(2026, 3, 2);
            var license = new License(date, date, "VV-TEST-0001");
            typeof(License).GetField("<Options>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(license, new LicenseOptions(LicenseOption.SalesAndRefund, LicenseOption.InventoryManagement));
            var download = (DownloadLicense)typeof(DownloadLicense).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic).Single()
                .Invoke(new object[] { null, date, ServicePlanExpiry.CreateNull(), ServicePlanExpiry.CreateNull(), ServicePlanExpiry.CreateNull(), ServicePlanExpiry.CreateNull(), false, 1 });
            license.SetValidLicense(date.AddDays(-10), 365, new[] { false, false, false }, download);
            return license;
        }

        [Fact]
        public void GetMenu_Admin_GetsTheLicensedCataloguePages()
        {
            var menu = MenuProvider.GetMenu(new User { Username = "admin" }, CheckedLicense(), 0);

            Assert.NotEmpty(menu);
            Assert.All(menu, s => Assert.All(s.Groups, g => Assert.NotEmpty(g.Items)));
            var items = menu.SelectMany(s => s.Groups).SelectMany(g => g.Items).Select(x => x.Id).ToList();
            Assert.Contains(Roles.Sales, items);
            Assert.Contains(Roles.Stocks, items);
            // Home builds its Document entries (Manage Cards, Reprint, POS Details) on this group
            Assert.Contains(menu.SelectMany(s => s.Groups), g => g.Id == RoleGroups.Document);
        }

        [Fact]
        public void GetMenu_UserWithTwoRoles_GetsTheirPagesOnly()
        {
            var user = new User { UserRoleString = $"{(int)Roles.Sales},{(int)Roles.ReprintReceipt}" };

            var menu = MenuProvider.GetMenu(user, CheckedLicense(), 0);

            var groups = menu.SelectMany(s => s.Groups).ToList();
            Assert.Equal(2, menu.Count);
            Assert.Equal(Roles.Sales, groups.Single(g => g.Id == RoleGroups.Sales).Items.Single().Id);
            Assert.Equal(Roles.ReprintReceipt, groups.Single(g => g.Id == RoleGroups.Document).Items.Single().Id);
            // the names Home checks for these pages
            Assert.True(user.HasRole(Roles.CanSellPOS) && user.HasRole(Roles.ReprintReciept));
            Assert.False(user.HasRole(Roles.ManageCreditCards));
        }
    }
}
