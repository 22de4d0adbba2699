namespace ValbeVan.Common.Desktop.Services {
    using ValbeVan.Common.Desktop.Logging;
    using ValbeVan.Common.Desktop.Utilities;
    using ValbeVan.Common.Models;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Every request maps each configured server address to its endpoint and hands the whole
    /// sequence to the HTTP service, which tries them in turn.
    /// </summary>
    public class BusinessApiService : IBusinessApiService {

        private readonly IHttpService _httpService;
        private readonly ValbeVan.Common.Utilities.APIUrl[] _businessUrls;
        
        public BusinessApiService(IHttpService httpService) {
            // The address list is read once here, so later changes to BusinessURLs are not seen by
            // this instance.
            this._businessUrls = ApiHost.BusinessURLs;
            // A null service is rejected up front rather than failing on the first request.
            this._httpService = httpService ?? 
                throw new System.ArgumentNullException(nameof(httpService));
        }

        /// <summary>
        /// Gets the list of outlets
        /// </summary>
        /// <param name="businessId">Business ID to get outlets for</param>
        /// <param name="logger">Logger</param>
        /// <returns>Outlets</returns>
        public async Task<List<BusinessOutlet>> GetOutlets(string businessId, IFileLogger logger = null) {
            return await this._httpService.Fetch<List<BusinessOutlet>>(
                this._businessUrls.Select(x => x.Outlets(businessId)), logger: logger);
        }

        /// <summary>
        /// Gets the license for an outlet
        /// </summary>
        /// <param name="outletId">Outlet ID to get license for</param>
        /// <param name="secret">Business secret</param>
        /// <param name="logger">Logger</param>
        /// <returns>License</returns>
        public async Task<string> GetOutletLicense(int outletId, string secret, IFileLogger logger = null) {
            // The outlet licence request carries the business secret as well as the outlet ID.
            return await this._httpService.Fetch<string>(
                this._businessUrls.Select(x => x.OutletLicense(outletId: outletId, secret: secret)),
                logger: logger);
        }

        /// <summary>
        /// Gets the business limit
        /// </summary>
        /// <param name="businessId">Business ID to get limit for</param>
        /// <param name="logger">Logger</param>
        /// <returns>Limit</returns>
        public async Task<BusinessLimit> GetBusinessLimit(string businessId, IFileLogger logger = null) {
            return await this._httpService.Fetch<BusinessLimit>(
                this._businessUrls.Select(x => x.BusinessLimit(businessId)),
                logger: logger);
        }


        /// <summary>
        /// Gets the outlet limit
        /// </summary>
        /// <param name="outletId">Outlet ID to get limit for</param>
        /// <param name="logger">Logger</param>
        /// <returns>Limit</returns>
        public async Task<OutletLimit> GetOutletLimit(int outletId, IFileLogger logger = null) {
            return await this._httpService.Fetch<OutletLimit>(
                this._businessUrls.Select(x => x.OutletLimit(outletId)),
                logger: logger);
        }

        /// <summary>
        /// Gets the list of products
        /// </summary>
        /// <param name="logger">Logger</param>
        /// <returns>Products</returns>
        public async Task<GlobalProducts> GetProducts(IFileLogger logger = null) {
            return await this._httpService.Fetch<GlobalProducts>(
                this._businessUrls.Select(x => x.Products()), logger: logger);
        }

        /// <summary>
        /// Gets the business connections
        /// </summary>
        /// <param name="businessId">Business ID to get connections for</param>
        /// <param name="logger">Logger</param>
        /// <returns>Connections</returns>
        public async Task<BusinessConnections>GetConnections(string businessId, IFileLogger logger = null) {
            return await this._httpService.Fetch<BusinessConnections>(
                this._businessUrls.Select(x => x.Connection(businessId)), logger: logger);
        }


        /// <summary>
        /// Sends an invoice to the business server
        /// </summary>
        /// <param name="data">Invoice JSON</param>
        /// <param name="logger">Logger</param>
        public async Task SendInvoice(string data, IFileLogger logger = null) {
            // The invoice JSON goes as given, uncompressed, to each server's SendInvoice endpoint.
            await this._httpService.Send<string>(data,
                this._businessUrls.Select(x => x.SendInvoice),
                useHttpsFirst: false, logger: logger);
        }
        

        /// <summary>
        /// Reports a backup for an outlet; only the outlet ID is sent, with an empty body.
        /// </summary>
        public async Task UpdateBackup(int outletId, IFileLogger logger = null) {
            // Uncompressed like invoices, so the empty body is passed unchanged.
            await this._httpService.Send<string>("",
                this._businessUrls.Select(x => x.UpdateBackup(outletId)),
                useHttpsFirst: false, logger: logger);
        }
    }
}
