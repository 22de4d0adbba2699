/*
 * Drives Till.sendReceiveData over a pseudo-terminal pair against a Teller on DevicePort that
 * signs its answers with the key it is given. The tests cover approval, decline and a reply signed
 * with the wrong key. The return value is an error number, while the response builder receives the
 * teller's code.
 */
using System.Text;
using Evlator.Till;
using EvlatorTeller;
using ValbeVan.Tests.TorviVik;
using Xunit;

namespace ValbeVan.Tests.EvlatorTill
{
    [Collection("Serial line")]
    public class TillTests
    {
        // the key Till is built with (its TILL_SHARED_KEY); the teller signs its answers with the key it is given
        private const string TillSharedKey = "<TILL_SHARED_KEY>";

        /// <summary>
        /// Uses a fresh line and a new Till for each payment. The request string, such as
        /// "ORD-1001,150050", must reach the teller unchanged.
        /// </summary>
        private static int Pay(string tellerKey, string request, StringBuilder response)
        {
            using (var line = new PtyPair())
            using (var teller = new Teller(line.DevicePort, tellerKey))
            {
                int code = new Till().sendReceiveData(line.HostPort, response, request, 10000);
                Assert.Equal(request, teller.LastRequest);
                return code;
            }
        }

        [Fact]
        public void PaymentIsApprovedWhenTheReplyCarriesTheSharedKey()
        {
            var response = new StringBuilder();
            // A return of 0 means the exchange worked. The payment outcome itself is in response,
            // here "0".
            Assert.Equal(0, Pay(TillSharedKey, "ORD-1001,150050", response));
            Assert.Equal("0", response.ToString());
        }

        [Fact]
        public void DeclinedPaymentReturnsTheTellerCode()
        {
            var response = new StringBuilder();
            // A decline still returns 0 and shows only as the teller's code 51 in response.
            Assert.Equal(0, Pay(TillSharedKey, "ORD-1002,1051", response));
            Assert.Equal("51", response.ToString());
        }

        [Fact]
        public void ReplySignedWithAnotherKeyIsDenied()
        {
            var response = new StringBuilder();
            int code = Pay("another-key", "ORD-1003,150050", response);
            // A reply signed with another key gives -2, which errnoToString renders as "Access
            // Denied", and response holds "1".
            Assert.Equal(-2, code);
            Assert.Equal("Access Denied", new Till().errnoToString(code));
            Assert.Equal("1", response.ToString());
        }
    }
}
