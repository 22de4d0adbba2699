/*
 * Describes one role function: its enum id, a description, a name and an index, each set once by
 * the constructor.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.RoleManagement
{
    public class RoleFunction
    {
        public RoleFunction(
            RoleFunctions id,
            string description,
            string name,
            int index)
        {
            this.Id = id;
            this.Description = description;
            this.Name = name;
            this.Index = index;
        }

        public RoleFunctions Id { get; }
        public string Description { get; }
        public string Name { get; }
        public int Index { get; }
    }
}
