/*
 * Runs raw SQL text in synchronous and asynchronous pairs: execute without results, read a list of
 * T, or read a single T.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValbeVan.Common.Abstractions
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
