/*
 * Plain holders: BusinessConnections keeps three connection strings, and the GetKeysResult struct
 * pairs a select clause with a group-by clause.
 */
namespace ValbeVan.Common.Models
{
    public sealed class BusinessConnections
    {
        public string CloudString { get; set; }

        public string WebString { get; set; }

        public string StoreString { get; set; }
    }


    public struct GetKeysResult
    {
        public string SelectClause { get; set; }

        public string GroupByClause { get; set; }
    }
}
