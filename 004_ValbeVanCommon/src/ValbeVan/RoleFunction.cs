/*
 * An immutable role function entry: its RoleFunctions id, description, name and an Index, all
 * fixed by the constructor.
 */
namespace ValbeVan
{
    using Common;

    public class RoleFunction
    {
        public RoleFunction(RoleFunctions id, string description, string name, int index)
        {
            Id = id;
            Description = description;
            Name = name;
            Index = index;
        }

        public RoleFunctions Id { get; }

        public string Description { get; }

        public string Name { get; }

        public int Index { get; }
    }
}
