/*
 * Represents a subscribed business with its outlets and devices. It derives subscription status
 * and day counts by comparing its nullable Date and ExpiryDate with a supplied CurrentDate rather
 * than the system clock. Device lookups walk the Outlets list, optionally narrowed to one outlet,
 * and match identifiers with ordinal string equality.
 */
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Common.Models
{
    /// <summary>
    /// Represents a business subscription
    /// </summary>
    public class BusinessSubscription
    {
        public static BusinessSubscription Create(
            string id,
            string code,
            string name,
            Deployment deployment,
            string hostName,
            bool enableWebStore,
            List<BusinessOutlet> outlets,
            DateTime currentDate,
            int planId,
            DateTime? date,
            DateTime? expiryDate,
            string roleString,
            string connectionString)
        {
            return new BusinessSubscription
            {
                Id = id,
                Code = code,
                Name = name,
                HostName = hostName,
                EnableWebStore = enableWebStore,
                Deployment = deployment,
                Outlets = outlets,
                CurrentDate = currentDate,
                PlanId = planId,
                Date = date,
                ExpiryDate = expiryDate,
                RoleString = roleString,
                ConnectionString = connectionString
            };
        }
        public string Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public Deployment Deployment { get; set; }

        public string HostName { get; set; }

        public bool EnableWebStore { get; set; }

        public List<BusinessOutlet> Outlets { get; set; }

        public DateTime CurrentDate { get; set; }

        /// <summary>
        /// A null ExpiryDate makes the lifted comparison false, and an expiry equal to CurrentDate
        /// also counts as no subscription.
        /// </summary>
        public bool HasSubscription => this.ExpiryDate > this.CurrentDate;

        public int PlanId { get; set; }

        public DateTime? Date { get; set; }

        public DateTime? ExpiryDate { get; set; }

        public string RoleString { get; set; }

        public string ConnectionString { get; set; }

        /// <summary>
        /// Counts whole days from start to expiry, truncated. A missing date falls back to
        /// CurrentDate, so with both null the result is 0, and an expiry before the start gives a
        /// negative count.
        /// </summary>
        public int Days => (this.ExpiryDate ?? this.CurrentDate).Subtract(this.Date ?? this.CurrentDate).Days;

        /// <summary>
        /// Truncates toward zero: an expiry 1.5 days after CurrentDate gives 1, and one 2.5 days
        /// before it gives -2.
        /// </summary>
        public int DaysLeft => (this.ExpiryDate ?? this.CurrentDate).Subtract(this.CurrentDate).Days;

        public bool HasOutlet(int outletId) => Outlets.Any(x => x.Id == outletId);

        public bool HasDevice(string deviceId, int outletId = 0)
        {
            // Zero or a negative outlet id searches devices across all outlets. A positive id
            // confines the search to that outlet and returns false when no outlet has that id.
            if (outletId <= 0)
            {
                return Outlets.SelectMany(x => x.Devices).Any(x => x.Id == deviceId);
            }

            var outlet = Outlets.FirstOrDefault(x => x.Id == outletId);
            if (outlet == null) return false;

            return outlet.Devices.Any(x => x.Id == deviceId);
        }

        public BusinessDevice GetDevice(string deviceId, int outletId = 0)
        {
            if (outletId <= 0)
            {
                // Returns the first match in outlet order, so a device id present in two outlets
                // resolves to the earlier one.
                return Outlets.SelectMany(x => x.Devices).FirstOrDefault(x => x.Id == deviceId);
            }
            var outlet = Outlets.FirstOrDefault(x => x.Id == outletId);
            if (outlet == null) return null;
            return outlet.Devices.FirstOrDefault(x => x.Id == deviceId);
        }
    }
}
