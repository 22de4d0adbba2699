using ValbeVan.Common;
using ValbeVan.Common.AIModels;
using ValbeVan.Common.CloudContract;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValbeVan.Desktop.Common.Services
{
    /// <summary>
    /// Service responsible for all cloud API communications using HttpService
    /// Handles cloud posts and AI insights uploads
    /// </summary>
    public class CloudApiService
    {
        /// <summary>
        /// Shared by both uploads, so any settings on HttpService apply to AI insights and batched
        /// commands alike.
        /// </summary>
        private readonly HttpService _httpService;

        /// <summary>
        /// Constructor that accepts HttpService for dependency injection
        /// </summary>
        /// <param name="httpService">HTTP service for sending requests</param>
        public CloudApiService(HttpService httpService)
        {
            // Every send goes through this HttpService, so a missing instance fails here at
            // construction rather than on the first upload.
            _httpService = httpService ?? throw new ArgumentNullException(nameof(httpService));
        }

        #region AI Insights Methods

        /// <summary>
        /// Sends AI insights data to cloud endpoint
        /// </summary>
        /// <param name="businessId">Business ID for the request</param>
        /// <param name="data">AI insights data to send</param>
        /// <param name="uploadUrl">AI insights upload URL</param>
        /// <param name="logger">File logger for error tracking</param>
        /// <returns>Task representing the operation</returns>
        public async Task SaveAIInsight(String businessId, AIInsightsData data, String uploadUrl, IFileLogger logger = null)
        {
            // Use HttpService to send AI insights
            await _httpService.Send(data, false, logger,
                new AppURL($"{uploadUrl}&businessId={businessId}"));
        }

        #endregion

        #region Cloud Integration Methods

        /// <summary>
        /// Sends cloud data using HttpService
        /// </summary>
        /// <param name="cloudData">Cloud batch command list to send</param>
        /// <param name="businessId">Business ID for tenant header</param>
        /// <param name="url">Cloud endpoint URL</param>
        /// <param name="logger">File logger for error tracking</param>
        /// <returns>Task representing the operation</returns>
        public async Task SendCloudData(BatchCommandList cloudData, String businessId, String url, IFileLogger logger = null)
        {
            // Only the batch is checked; a null businessId is still put into the Tenant header,
            // and a null or empty url still reaches AppURL.
            if (cloudData == null)
                throw new ArgumentNullException(nameof(cloudData));

            // Specify tenant header for cloud operations
            var postHeaders = new Dictionary<string, string>
            {
                { "Tenant", businessId }
            };

            // Use HttpService to send cloud data
            await _httpService.Send(cloudData, new List<AppURL> { new AppURL(url) }, false, logger, postHeaders);
        }

        #endregion
    }
}
