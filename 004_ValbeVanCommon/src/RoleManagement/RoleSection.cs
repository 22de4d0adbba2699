/*
 * Describes one role section: its enum id, description, name and index, each set once by the
 * constructor.
 */
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.RoleManagement
{
    public class RoleSection
    {
        public RoleSection(
            RoleSections id,
            string description,
            string name,
            int index)
        {
            this.Id = id;
            this.Description = description;
            this.Name = name;
            this.Index = index;
        }

        public RoleSections Id { get; }

        public string Description { get; }

        public string Name { get; }

        public int Index { get; }
    }
}
