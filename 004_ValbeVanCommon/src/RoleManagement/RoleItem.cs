/*
 * Describes one role entry with its enum id, group, function, name, ordering index and separator
 * flag, all fixed at construction. Afterwards only Description and Type can change, through the
 * two update methods, which overwrite them without any check.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.RoleManagement
{
    public class RoleItem
    {
        public RoleItem(
            Roles id,
            RoleGroups group,
            string description,
            string name,
            RoleType type,
            int index,
            bool insertSeparator,
            RoleFunctions function)
        {
            this.Id = id;
            this.Group = group;
            this.Description = description;
            this.Name = name;
            this.Type = type;
            this.Index = index;
            this.InsertSeparator = insertSeparator;
            this.Function = function;
        }

        public Roles Id { get; }

        public RoleGroups Group { get; }

        public string Description { get; private set; }

        public string Name { get; }

        public RoleType Type { get; private set; }

        public int Index { get; }

        public bool InsertSeparator { get; }

        public RoleFunctions Function { get; }

        /// <summary>
        /// Replaces the value outright; a null argument is stored as null.
        /// </summary>
        public void UpdateDescription(string description)
        {
            this.Description = description;
        }

        public void UpdateType(RoleType type)
        {
            this.Type = type;
        }
    }
}
