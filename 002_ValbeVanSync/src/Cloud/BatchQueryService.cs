/*
 * Selects pending batch queries from the local BatchQueries table with a raw SQL SELECT built from
 * optional filters, returning them oldest first by Date. The public overloads all call
 * GetBatchQueries and differ only in the filters they pass. The "ForCloud" overloads fix the
 * outlet id to 0. GetBatchQueriesForOtherOutlets passes no outlet id, which instead excludes
 * outlet 0 and the outlet this service was built for.
 */
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Enums;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Sync.Data.Local.Entities;
using ValbeVan.Sync.Factories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;


namespace ValbeVan.Sync.Cloud
{
	public class BatchQueryService
	{
        private readonly int thisOutletId;
        private readonly IDataService<LocalDbContext> localService;
        /// <summary>
        /// Queries whose RetryCount has reached this value are left out unless the caller asks to
        /// skip the retry limit.
        /// </summary>
        private readonly int maxRetry;

        public BatchQueryService(int thisOutletId, IDataService<LocalDbContext> localService, int maxRetry)
        {
            this.thisOutletId = thisOutletId;
            this.localService = localService;
            this.maxRetry = maxRetry;
        }

        public async Task<List<BatchQuery>> GetBatchQueriesForCloud(params SyncObject[] syncObjects)
        {
            return await GetBatchQueries(0, null, false, syncObjects);
        }

        public async Task<List<BatchQuery>> GetBatchQueriesForCloud(bool skipRetryLimit, params SyncObject[] syncObjects)
        {
            return await GetBatchQueries(0, null, skipRetryLimit, syncObjects);
        }

        public async Task<List<BatchQuery>> GetBatchQueriesForCloud(SyncTarget target, bool skipRetryLimit, params SyncObject[] syncObjects)
        {
            return await GetBatchQueries(0, target, skipRetryLimit, syncObjects);
        }

        public async Task<List<BatchQuery>> GetBatchQueriesForOtherOutlets(bool skipRetryLimit, params SyncObject[] syncObjects)
        {
            return await GetBatchQueries(null, null, skipRetryLimit, syncObjects);
        }

        /// <summary>
        /// "(Id &gt; 0)" is a base condition, so each optional filter can start with AND. Example:
        /// maxRetry 10, skipRetryLimit false, outletId null, thisOutletId 3, no target, no types
        /// gives "SELECT * FROM BatchQueries WHERE (Id &gt; 0) AND (RetryCount &lt; 10) AND
        /// (OutletId NOT IN (0,3)) ORDER BY Date;".
        /// </summary>
        private async Task<List<BatchQuery>> GetBatchQueries(int? outletId, SyncTarget? target, bool skipRetryLimit, params SyncObject[] syncObjects)
        {
            var sqlBuilder = new StringBuilder("SELECT * FROM BatchQueries WHERE (Id > 0) ");

            if (!skipRetryLimit)
            {
                sqlBuilder.Append($"AND (RetryCount < {maxRetry}) ");
            }

            if (outletId.HasValue)
            {
                sqlBuilder.Append($"AND (OutletId = {outletId.Value}) ");
            }
            else
            {
                sqlBuilder.Append($"AND (OutletId NOT IN (0,{thisOutletId})) ");
            }

            if (target.HasValue)
            {
                sqlBuilder.Append($"AND (Target = {(int)target.Value}) ");
            }

            // With no sync objects the type filter is left out and every type matches; an empty
            // "IN ()" is never written.
            if (syncObjects.Length > 0)
            {
                sqlBuilder.Append("AND (TypeId IN (");
                // Enum values go in as their integer codes, e.g. "TypeId IN (4,7)".
                sqlBuilder.Append(string.Join(",", syncObjects.Select(x => (int)x)));
                sqlBuilder.Append(")) ");
            }

            sqlBuilder.Append("ORDER BY Date;");

            return await localService.QueryAsync<BatchQuery>(sqlBuilder.ToString());
        }
    }
}
