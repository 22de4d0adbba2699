/*
 * Builds INSERT scripts that replace the remote Prices rows of one outlet with the rows of local
 * vw_OnlinePrices, 1000 rows per script, in list order.
 */
using ValbeVan.Sync.Data.Local;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static ValbeVan.Sync.Web.SqlGenerators.HelperExtensions;

namespace ValbeVan.Sync.Web.SqlGenerators
{
    public static class PriceUploadSqlGenerator
    {
        public static async Task<List<string>> Generate(IDataService<LocalDbContext> localService, int outletId)
        {
            var sqls = new List<string>();

            // Only the first script carries this DELETE, so the scripts must run in list order or
            // later inserts would be wiped.
            string deleteSql = $"DELETE FROM Prices WHERE OutletId = {outletId};";

            string query = $"SELECT \n" +
                $"    '(' + CAST(ProductId AS varchar) + ', ' + CAST({outletId} AS varchar) + ', ' + CAST(ProfileId AS varchar) + ', ''' + " +
$"REPLACE(Description, '''', '''''') + ''', ' + CAST(Price AS varchar) + ')'\n" +
$"FROM vw_OnlinePrices ";

            var dbItems = await localService.QueryAsync<string>(query);

            var batches = dbItems
                .Select((statement, index) => new { statement, index })
                .GroupBy(x => x.index / 1000)
                .Select(group => string.Join(",\n", group.Select(x => x.statement)));

            foreach (var batch in batches)
            {
                var script = deleteSql + "\n"
                    + "INSERT INTO Prices (ProductId, OutletId, ProfileId, Description, Value) \nVALUES \n" + batch;

                sqls.Add(script);
                // Clearing it leaves later scripts starting with a bare newline; with no rows the
                // list is empty and the old prices stay.
                deleteSql = "";
            }

            return sqls;
        }
    }
}
