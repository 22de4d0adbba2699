/*
 * Read-only menu link that copies a RoleItem's id, position, name, description and separator flag
 * when constructed, so later changes to the RoleItem do not show here.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using ValbeVan.Common.RoleManagement;

namespace ValbeVan
{
    public class MenuLink
    {
        public MenuLink(RoleItem role)
        {
            Id = role.Id;
            Index = role.Index;
            Name = role.Name;
            Description = role.Description;
            InsertSeparator = role.InsertSeparator;
        }

        public Roles Id { get; }
        public int Index { get; }
        public string Name { get; }
        public string Description { get; }
        public bool InsertSeparator { get; }
    }
}
