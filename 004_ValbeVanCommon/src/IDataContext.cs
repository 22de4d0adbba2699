/*
 * Runs raw SQL strings, sync or Task-based: Execute returns nothing, Query a List<T>,
 * QueryFirstOfDefault a single T.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValbeVan.Common
{
    public interface IDataContext
    {
        void Execute(string sql);

        List<T> Query<T>(string sql);

        T QueryFirstOfDefault<T>(string sql);

        Task ExecuteAsync(string sql);

        Task<List<T>> QueryAsync<T>(string sql);

        Task<T> QueryFirstOfDefaultAsync<T>(string sql);
    }
}
