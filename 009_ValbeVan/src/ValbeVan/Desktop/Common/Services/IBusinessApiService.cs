/*
 * Contract for asynchronous business API calls. They fetch a business's connections, limits and
 * outlets, an outlet's limit or license, and the product list, and they send invoice data and
 * outlet backup updates. Every method accepts an optional logger, which defaults to null.
 */
using ValbeVan.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValbeVan.Desktop.Common.Services
{
    public interface IBusinessApiService
    {
        Task<BusinessConnesctions> GetConnections(string businessId, IFileLogger logger = null);

        Task<BusinessLimit> GetBusinessLimit(string businessId, IFileLogger logger = null);

        Task<string> GetOutletLicense(int outletId, string secret, IFileLogger logger = null);

        Task<OutletLimit> GetOutletLimit(int outletId, IFileLogger logger = null);

        Task<List<BusinessOutlet>> GetOutlets(string businessId, IFileLogger logger = null);

        Task<GlobalProducts> GetProducts(IFileLogger logger = null);

        Task SendInvoice(string data, IFileLogger logger = null);

        Task UpdateBackup(int outletId, IFileLogger logger = null);
    }
}
