/*
 * An immutable role group entry that belongs to one role section.
 */
namespace ValbeVan
{
    using Common;

    public class RoleGroup
    {
        public RoleGroup(RoleGroups id, string description, int sectionId, string name, int index)
        {
            Id = id;
            Description = description;
            // The int is cast to RoleSections without a range check, so a value with no named
            // member is kept as a plain number.
            Section = (RoleSections)sectionId;
            Name = name;
            Index = index;
        }

        public RoleGroups Id { get; }

        public string Description { get; }

        public RoleSections Section { get; }

        public string Name { get; }

        public int Index { get; }
    }
}
