/*
 * Bundles what is known about a business's cloud and web services: identity, host and domain,
 * expiry dates and active flags, connection strings, deployment kind, outlets and endpoint
 * settings. The single Create factory copies each argument into the property of the same name. The
 * class itself never compares the expiry dates with CurrentDate or derives the active flags from
 * them.
 */
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;

namespace ValbeVan.Common.Models
{
    /// <summary>
    /// Represents business  limit subscription
    /// </summary>
    public class BusinessLimit
    {
        /// <summary>
        /// Arguments are positional and several share a type, such as the three DateTime values and
        /// the many string settings, so swapping two of them still compiles. Only
        /// serviceBusConnectionString is optional, and it is left null when omitted.
        /// </summary>
        public static BusinessLimit Create(
            string id,
            string code,
            string name,
            string hostName,
            string domain,
            DateTime cloudExpiry,
            DateTime webExpiry,
            string cloudString,
            string webString,
            Deployment deployment,
            string storeString,
            DateTime currentDate,
            bool cloudActive,
            bool webActive,
            bool useQueueService,
            List<BusinessOutlet> outlets,
            BusinessEndpoints businessEndpoints,
            string storageConnectionString,
            string serviceBusConnectionString = null)
        {
            // The outlets list and the endpoints object are stored as references rather than
            // copies, so later changes the caller makes to them show through this instance.
            return new BusinessLimit
            {
                Id = id,
                Code = code,
                Name = name,
                HostName = hostName,
                Domain = domain,
                CloudExpiry = cloudExpiry,
                WebExpiry = webExpiry,
                CloudString = cloudString,
                WebString = webString,
                Deployment = deployment,
                StoreString = storeString,
                CurrentDate = currentDate,
                CloudActive = cloudActive,
                WebActive = webActive,
                UseQueueService = useQueueService,
                Outlets = outlets,
                BusinessEndpoints = businessEndpoints,
                StorageConnectionString = storageConnectionString,
                ServiceBusConnectionString = serviceBusConnectionString,
            };
        }

        public string Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string HostName { get; set; }

        public string Domain { get; set; }

        public DateTime CloudExpiry { get; set; }

        public DateTime WebExpiry { get; set; }

        public string CloudString { get; set; }

        public string WebString { get; set; }

        public Deployment Deployment { get; set; }

        public string StoreString { get; set; }

        public DateTime CurrentDate { get; set; }

        public bool CloudActive { get; set; }

        public bool WebActive { get; set; }

        public bool UseQueueService { get; set; }

        public string StorageConnectionString { get; set; }

        public string ServiceBusConnectionString { get; set; }

        public BusinessEndpoints BusinessEndpoints { get; set; }

        public List<BusinessOutlet> Outlets { get; set; }
    }
}
