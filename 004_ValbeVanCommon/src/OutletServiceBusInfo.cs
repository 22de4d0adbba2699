/*
 * Derives an outlet's service bus names. Every outlet of business "b1" shares the topic
 * "sbt-business-b1", while outlet 7 uses the subscription "sbs-outlet-7".
 */
namespace ValbeVan.Common
{
    public class OutletServiceBusInfo
    {
        public OutletServiceBusInfo(string businessId, int outletId)
        {
            BusinessId = businessId;
            OutletId = outletId;
        }

        public string BusinessId { get; }

        public int OutletId { get; }

        public string ServiceBusTopic => "sbt-business-" + BusinessId;

        public string ServiceBusSubscription => string.Format("sbs-outlet-{0}", OutletId);
    }
}
