/*
 * Derives Service Bus topic and subscription names from a business and an outlet: business "b1"
 * and outlet 7 give "sbt-business-b1" and "sbs-outlet-7".
 */
using ValbeVan.Common.Utilities;

namespace ValbeVan.Common.Models
{
    public class OutletServiceBusInfo
    {
        public OutletServiceBusInfo(string businessId, int outletId)
        {
            this.BusinessId = businessId;
            this.OutletId = outletId;
        }

        public string BusinessId { get; }

        public int OutletId { get; }

        public string ServiceBusTopic => "sbt-business-" + this.BusinessId;

        public string ServiceBusSubscription => $"sbs-outlet-{this.OutletId}";
    }
}
