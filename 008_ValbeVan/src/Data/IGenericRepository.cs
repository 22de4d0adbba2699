/*
 * Read-only query contract that returns either every row or the first row only.
 */
using System.Collections.Generic;

namespace ValbeVan.Data
{
    public interface IGenericRepository
    {
        List<T> GetList<T>(string query);
        T Get<T>(string query);
    }
}
