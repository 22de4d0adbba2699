/*
 * Holds three connection strings as plain settable properties, with no validation.
 */
namespace ValbeVan.Common
{
    public sealed class BusinessConnesctions
    {
        public  string CloudString { get; set; }

        public  string WebString { get; set; }

        public  string StoreString { get; set; }
    }
}
