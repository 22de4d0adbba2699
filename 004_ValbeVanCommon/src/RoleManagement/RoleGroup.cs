using ValbeVan.Common.Enums;

namespace ValbeVan.Common.RoleManagement
{
    /// <summary>
    /// Describes a role group and the section it belongs to.
    /// </summary>
    public class RoleGroup
    {
        public RoleGroup(
            RoleGroups id,
            string description,
            int sectionId,
            string name,
            int index)
        {
            this.Id = id;
            this.Description = description;
            // The sectionId integer is cast straight to RoleSections without a range check, so an
            // undefined value is kept as is.
            this.Section = (RoleSections)sectionId;
            this.Name = name;
            this.Index = index;
        }

        public RoleGroups Id { get; }
        public string Description { get; }
        public RoleSections Section { get; }
        public string Name { get; }
        public int Index { get; }
    }
}
