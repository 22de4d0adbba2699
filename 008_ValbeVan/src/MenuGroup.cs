/*
 * Menu entry for one role group. It copies the group's id, position, name and description, and
 * wraps each supplied role in a MenuLink, keeping the order in which the roles arrive.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.RoleManagement;

namespace ValbeVan
{
    public class MenuGroup
    {
        public MenuGroup(RoleGroup group, IEnumerable<RoleItem> roles)
        {
            Id = group.Id;
            Index = group.Index;
            Name = group.Name;
            Description = group.Description;
            // ToList runs the incoming sequence once, here, so later changes to that source do not
            // alter Items.
            Items = roles.Select(x => new MenuLink(x)).ToList();
        }

        public RoleGroups Id { get; }
        public int Index { get; }
        public string Name { get; }
        public string Description { get; }
        public List<MenuLink> Items { get; }
    }
}
