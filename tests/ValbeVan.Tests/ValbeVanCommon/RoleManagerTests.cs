/*
 * Three tests check RoleManager.FilterRoles against a second, unfiltered RoleManager. A
 * comma-separated list of role names narrows the roles, and only the groups and sections that
 * still hold a kept role remain. An unknown name throws ArgumentException and leaves the role
 * count unchanged. An empty string leaves the count as it was.
 */
using System;
using System.Linq;
using ValbeVan.Common.Enums;
using ValbeVan.Common.RoleManagement;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCommon
{
    public class RoleManagerTests
    {
        [Fact]
        public void FilterRoles_KeepsOnlyLicensedRolesAndTheirGroupsAndSections()
        {
            var manager = new RoleManager();
            // The unfiltered manager supplies Sales' group and section ids, so the test does not
            // depend on fixed numbers.
            var full = new RoleManager();
            var sales = full.GetRoles().Single(x => x.Id == Roles.Sales);
            var section = full.GetGroups().Single(x => x.Id == sales.Group).Section;

            manager.FilterRoles("Sales,Stores");

            Assert.Equal(new[] { Roles.Sales, Roles.Stores }.OrderBy(x => x), manager.GetRoles().Select(x => x.Id).OrderBy(x => x));
            Assert.Contains(manager.GetGroups(), x => x.Id == sales.Group);
            // This check and the one at 26 prove that emptied groups and sections are dropped, not
            // only that the needed ones stay.
            Assert.All(manager.GetGroups(), g => Assert.Contains(manager.GetRoles(), r => r.Group == g.Id));
            Assert.Contains(manager.GetSections(), x => x.Id == section);
            Assert.All(manager.GetSections(), s => Assert.Contains(manager.GetGroups(), g => g.Section == s.Id));
            // This fails if the catalogue held nothing beyond Sales and Stores, since the filter
            // would then remove nothing.
            Assert.True(full.GetRoles().Count > manager.GetRoles().Count);
        }

        [Fact]
        public void FilterRoles_UnknownNameThrowsAndLeavesCatalogue()
        {
            var manager = new RoleManager();
            var count = manager.GetRoles().Count;

            Assert.Throws<ArgumentException>(() => manager.FilterRoles("Sales,NoSuchRole"));

            // Sales is a valid name, yet the count matches the one taken before the call, so
            // nothing from the rejected list was applied.
            Assert.Equal(count, manager.GetRoles().Count);
        }

        [Fact]
        public void FilterRoles_EmptyStringKeepsFullCatalogue()
        {
            var manager = new RoleManager();
            var count = manager.GetRoles().Count;

            manager.FilterRoles("");

            Assert.Equal(count, manager.GetRoles().Count);
        }
    }
}
