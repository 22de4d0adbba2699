/*
 * Contract for data that loads itself asynchronously from an IDataContext and returns T.
 */
using ValbeVan.Common.Abstractions;
using System.Threading.Tasks;

namespace ValbeVan.Common.AIModels.Data
{
    public interface IBusinessInsightData<T>
    {
        Task<T> LoadFromDb(IDataContext db);
    }
}
