/*
 * A role entry linking a Roles id to its group and function, with a name, a type, a display Index
 * and a flag for inserting a separator. Id, group, name, index, separator and function are fixed
 * at construction. Only Description and Type can change, through UpdateDescription and UpdateType.
 */
namespace ValbeVan
{
    using Common;

    public class RoleItem
    {
        public RoleItem(Roles id, RoleGroups group, string description, string name, RoleType type, int index, bool insertSeparator, RoleFunctions function)
        {
            Id = id;
            Group = group;
            Description = description;
            Name = name;
            Type = type;
            Index = index;
            InsertSeparator = insertSeparator;
            Function = function;
        }

        public Roles Id { get; }

        public RoleGroups Group { get; }

        public string Description { get; private set; }

        public string Name { get; }

        public RoleType Type { get; private set; }

        public int Index { get; }

        public bool InsertSeparator { get; }

        public RoleFunctions Function { get; }

        public void UpdateDescription(string description)
        {
            Description = description;
        }

        public void UpdateType(RoleType type)
        {
            Type = type;
        }
    }
}
