using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    // A row of the pivot of Report.GetStockSummary: a query result, not a table (ExecuteQuery reads it by member name).
    public class InventorySummary
    {
    }
}
