/*
 * Describes a business subscription and answers day-count and membership questions about it.
 * Create only assigns properties, and the derived members read them again on each call. Date and
 * ExpiryDate may be null, in which case CurrentDate is used in their place. Outlet and device
 * lookups walk the Outlets list and each outlet's Devices.
 */
namespace ValbeVan.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ValbeVan.Common.Enums;

    public class BusinessSubscription
    {
        public static BusinessSubscription Create(string id, string code, string name, Deployment deployment, string hostName, bool enableWebStore, List<BusinessOutlet> outlets, DateTime currentDate, bool hasSubscription, int planId, DateTime? date, DateTime? expiryDate, string roleString, string connectionString) => new BusinessSubscription()
        {
            Id = id,
            Code = code,
            Name = name,
            HostName = hostName,
            EnableWebStore = enableWebStore,
            Deployment = deployment,
            Outlets = outlets,
            CurrentDate = currentDate,
            HasSubscription = hasSubscription,
            PlanId = planId,
            Date = date,
            ExpiryDate = expiryDate,
            RoleString = roleString,
            ConnectionString = connectionString
        };

        public string Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public Deployment Deployment { get; set; }

        public string HostName { get; set; }

        public bool EnableWebStore { get; set; }

        public List<BusinessOutlet> Outlets { get; set; }

        public DateTime CurrentDate { get; set; }

        public bool HasSubscription { get; set; }

        public int PlanId { get; set; }

        public DateTime? Date { get; set; }

        public DateTime? ExpiryDate { get; set; }

        public string RoleString { get; set; }

        public string ConnectionString { get; set; }

        /// <summary>
        /// Whole days from Date to ExpiryDate, truncated toward zero. Example: Date 10 days before
        /// CurrentDate and ExpiryDate 20 days after it gives 30; with both null the result is 0.
        /// </summary>
        public int Days => (ExpiryDate ?? CurrentDate).Subtract(Date ?? CurrentDate).Days;

        /// <summary>
        /// Measured from CurrentDate with the same truncation: 20 for the example above, and
        /// negative once ExpiryDate has passed.
        /// </summary>
        public int DaysLeft => (ExpiryDate ?? CurrentDate).Subtract(CurrentDate).Days;

        public bool HasOutlet(int outletId) => Outlets.Any(x => x.Id == outletId);

        /// <summary>
        /// An outletId of zero or less searches devices across all outlets. Otherwise only that
        /// outlet is checked, and an unknown outlet gives false. A null Outlets or Devices list
        /// throws.
        /// </summary>
        public bool HasDevice(string deviceId, int outletId = 0)
        {
            if (outletId <= 0)
                return Outlets.SelectMany(x => x.Devices).Any(x => x.Id == deviceId);
            BusinessOutlet businessOutlet = Outlets.FirstOrDefault(x => x.Id == outletId);
            return businessOutlet != null && businessOutlet.Devices.Any(x => x.Id == deviceId);
        }

        /// <summary>
        /// Works like HasDevice but returns the first matching device, or null when the outlet or
        /// the device is not found.
        /// </summary>
        public BusinessDevice GetDevice(string deviceId, int outletId = 0)
        {
            if (outletId <= 0)
                return Outlets.SelectMany(x => x.Devices).FirstOrDefault(x => x.Id == deviceId);
            return Outlets.FirstOrDefault(x => x.Id == outletId)?.Devices.FirstOrDefault(x => x.Id == deviceId);
        }
    }
}
