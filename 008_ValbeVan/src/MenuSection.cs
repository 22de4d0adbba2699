/*
 * Top-level menu entry that copies a RoleSection's id, position, name and description, and holds
 * the MenuGroups built for it.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using ValbeVan.Common.RoleManagement;

namespace ValbeVan
{
    public class MenuSection
    {
        public MenuSection(RoleSection section, List<MenuGroup> groups)
        {
            Id = section.Id;
            Index = section.Index;
            Name = section.Name;
            Description = section.Description;
            // The caller's list is stored as is, not copied, so changes to it show here.
            Groups = groups;
        }

        public RoleSections Id { get; }
        public int Index { get; }
        public string Name { get; }
        public string Description { get; }
        public List<MenuGroup>Groups { get; }
    }
}
