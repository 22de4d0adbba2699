/*
 * A device identified by Id, with a description; Create just fills both settable properties.
 */
namespace ValbeVan.Common
{
    public class BusinessDevice
    {
        public static BusinessDevice Create(string id, string description) => new BusinessDevice() { Id = id, Description = description };

        public string Id { get; set; }

        public string Description { get; set; }
    }
}
