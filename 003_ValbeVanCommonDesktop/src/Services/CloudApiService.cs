/*
 * Passes cloud uploads to the injected HttpService: AI insight data goes to one URL with the
 * business id added as a query parameter, while batch command lists carry the business id in a
 * Tenant header.
 */
using ValbeVan.Common.AIModels.Data;
using ValbeVan.Common.CloudContract;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Desktop.Common.Services;
using ValbeVan.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValbeVan.Common.Desktop.Services
{
    
    public class CloudApiService
    {
        private readonly HttpService _httpService;

        public CloudApiService(HttpService httpService)
        {
            _httpService = httpService ?? throw new ArgumentNullException(nameof(httpService));
        }

        
        public async Task SaveAIInsight(string businessId, AIInsightsData data,
            string uploadUrl, IFileLogger logger = null)
        {
            await _httpService.Send(data, true, logger,
                new AppURL($"{uploadUrl}&businessId={businessId}"));
        }

        public async Task SendCloudData(BatchCommandList cloudData,
            string businessId, string url, IFileLogger logger = null)
        {
            if (cloudData == null)
                throw new ArgumentNullException(nameof(cloudData));

            // The business id travels as a Tenant header rather than in the URL; the single URL is
            // wrapped in a one-element list for this Send call.
            var header = new Dictionary<string, string>() { { "Tenant", businessId } };
            await _httpService.Send(cloudData, new List<AppURL>() { new AppURL(url) }, false, logger, header);
        }
    }
}
