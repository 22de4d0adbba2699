/*
 * Id and description pair, used by CloudUserModel for a user's qualification and designation.
 */
namespace ValbeVan.Common.CloudContract
{
    public class CloudGenericItem
    {
        public string Id { get; set; }
        public string Description { get; set; } = string.Empty;

        public static CloudGenericItem Create(string id, string description)
        {
            return new CloudGenericItem { Id = id, Description = description };
        }
    }
}
