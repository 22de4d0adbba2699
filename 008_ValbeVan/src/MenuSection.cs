using ValbeVan.Common;
using System;
using System.Collections.Generic;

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
            Groups = groups;
        }

        public RoleSections Id { get; }
        public int Index { get; }
        public string Name { get; }
        public string Description { get; }
        public List<MenuGroup>Groups { get; }
    }
}
