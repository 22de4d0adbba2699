/*
 * Describes a device by identifier and description; the static Create factory only fills both
 * properties from its two arguments.
 */
namespace ValbeVan.Common.Models
{
    public class BusinessDevice
    {
        public static BusinessDevice Create(string id, string description)
        {
            return new BusinessDevice
            {
                Id = id,
                Description = description
            };
        }
        public string Id { get; set; }

        public string Description { get; set; }
    }
}
