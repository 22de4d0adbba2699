/*
 * Declares asynchronous calls that read business and outlet data, licenses and global products,
 * and that send invoices and backup updates. Every call takes an optional file logger that
 * defaults to null, so callers may omit it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Models;

namespace ValbeVan.Common.Desktop.Services
{
	public interface IBusinessApiService
	{
		Task<BusinessLimit> GetBusinessLimit(string businessId, IFileLogger logger = null);

		Task<BusinessConnections> GetConnections(string businessId, IFileLogger logger = null);

		/// <summary>
		/// This is the only call here that needs a secret besides the outlet id.
		/// </summary>
		Task<string> GetOutletLicense(int outletId, string secret, IFileLogger logger = null);

		Task<OutletLimit> GetOutletLimit(int outletId, IFileLogger logger = null);

		Task<List<BusinessOutlet>> GetOutlets(string businessId, IFileLogger logger = null);

		Task<GlobalProducts> GetProducts(IFileLogger logger = null);

		Task SendInvoice(string data, IFileLogger logger = null);

		Task UpdateBackup(int outletId, IFileLogger logger = null);
	}
}
