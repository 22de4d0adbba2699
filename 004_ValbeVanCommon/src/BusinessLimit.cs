/*
 * Carries one business's limits and settings as a settable data object: identity, expiry dates
 * with separate active flags, deployment, connection strings, endpoints and its outlets. Create
 * copies each argument onto a property and does nothing else. It checks no value and does not work
 * out the active flags from the expiry dates or from CurrentDate. The outlet list and the
 * endpoints object are kept by reference, so changes made to them elsewhere show through here.
 */
namespace ValbeVan.Common
{
    using System;
    using System.Collections.Generic;
    using ValbeVan.Common.Enums;

    public class BusinessLimit
    {
        /// <summary>
        /// The service bus connection string is the only optional argument and stays null when
        /// omitted. Every other property takes its argument as given, including null.
        /// </summary>
        public static BusinessLimit Create(string id, string code, string name, string hostName, string domain, DateTime cloudExpiry, DateTime webExpiry, string cloudString, string webString, Deployment deployment, string storeString, DateTime currentDate, bool cloudActive, bool webActive, bool useQueueService, List<BusinessOutlet> outlets, BusinessEndpoints businessEndpoints, string storageConnectionString, string serviceBusConnectionString = null) => new BusinessLimit()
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
            ServiceBusConnectionString = serviceBusConnectionString
        };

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
