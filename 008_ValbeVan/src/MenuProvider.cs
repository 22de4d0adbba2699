/*
 * Builds a user's menu as sections holding groups holding links. It parses role ids from the
 * license and the user, then narrows the full role list step by step. Only groups and sections
 * that still contain a role are fetched and nested.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Permit.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.RoleManagement;

namespace ValbeVan
{
    public static class MenuProvider
    {
        public static List<MenuSection> GetMenu(User user, License license, int streak)
        {
            var rolesManager = new RoleManager();
            var allRoles = rolesManager.GetRoles();

            // Every comma-separated entry must parse as an integer, or Convert.ToInt32 throws.
            var licenseRoles = license.Options.Roles.Split(',').Select(x => Convert.ToInt32(x)).ToList();

            // A null or empty role string gives the user no roles of their own.
            var userRoles = string.IsNullOrEmpty(user.UserRoleString)
                            ? new List<int>()
                            : user.UserRoleString.Split(',').Select(x => Convert.ToInt32(x)).ToList();

            var multiStoreRoles = rolesManager.GetMultiStoreRoles().Select(x => Convert.ToInt32(x)).ToList();

            // Admins get every role the license grants; others get only the overlap, so license
            // 1,2,5 and user 2,5,7 give roles 2 and 5.
            var items = (user.IsAdmin
                        ? allRoles.Where(x => licenseRoles.Contains((int)x.Id))
                        : allRoles.Where(x => licenseRoles.Contains((int)x.Id) && userRoles.Contains((int)x.Id))).ToList();

            if (Shared.CheckStreak(streak))
            {
                items = items.Where(x => !Shared.StreakRoles.Contains((int)x.Id)).ToList();
            }

            // This runs before the Available filter below, so whatever type UpdateType sets on the
            // BackUp role is what that filter sees.
            if (!items.Exists(x => x.Id == Roles.User_and_Roles))
            {
                if (items.Exists(x => x.Id == Roles.BackUp))
                {
                    items.First(x => x.Id == Roles.BackUp).UpdateType(RoleType.Available);
                }
            }

            items = items.Where(x => x.Type == RoleType.Available).ToList();

            if (!license.EnableMultiOutlets)
            {
                items = items.Where(x => !multiStoreRoles.Contains((int)x.Id)).ToList();
            }

            // Only ids still in use are looked up, so groups or sections with no remaining roles
            // never appear.
            var groups = rolesManager.GetGroups(items.Select(o => o.Group).Distinct().ToList());
            var sections = rolesManager.GetSections(groups.Select(o => o.Section).Distinct().ToList());

            var sectionsMenu = new List<MenuSection>();
            foreach (var section in sections)
            {
                var groupsMenu = new List<MenuGroup>();

                foreach (var group in groups.Where(x => x.Section == section.Id))
                {
                    groupsMenu.Add(new MenuGroup(group, items.Where(x => x.Group == group.Id)));
                }
                sectionsMenu.Add(new MenuSection(section, groupsMenu));
            }
            return sectionsMenu;
        }
    }
}
