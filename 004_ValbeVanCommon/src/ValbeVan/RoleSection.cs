/*
 * An immutable role section entry: its RoleSections id, description, name and an Index, all set
 * once by the constructor.
 */
namespace ValbeVan
{
    using Common;

    public class RoleSection
    {
        public RoleSection(RoleSections id, string description, string name, int index)
        {
            Id = id;
            Description = description;
            Name = name;
            Index = index;
        }

        public RoleSections Id { get; }

        public string Description { get; }

        public string Name { get; }

        public int Index { get; }
    }
}
