/*
 * Checks that a HydrogenPay status request serialized with Newtonsoft.Json uses the gateway's JSON
 * field names. The result is parsed back into a JObject so each property can be read by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValbeVan.Payments.Contracts.Payments;
using Xunit;

namespace ValbeVan.Tests.ValbeVanPaymentsContracts
{
    public class PaymentStatusRequestTests
    {
        [Fact]
        public void HydrogenPayStatusRequest_UsesGatewayJsonNames()
        {
            var request = PaymentStatusRequest.CreateHydrogenPayStatusRequest("BIZ-1", "HYD-778");

            var json = JObject.Parse(JsonConvert.SerializeObject(request));

            Assert.Equal("BIZ-1", (string)json["businessId"]);
            Assert.Equal(1, (int)json["gateWayType"]);
            Assert.Equal("HYD-778", (string)json["merchantReference"]);
            // The gateway reference must be present as an explicit JSON null. If it were left out,
            // the indexer would return null and reading Type would throw.
            Assert.Equal(JTokenType.Null, json["gatewayReference"].Type);
        }
    }
}
