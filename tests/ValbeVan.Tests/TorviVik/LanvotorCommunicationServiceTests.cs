/*
 * Tests LanvotorCommunicationService.PaymentSendAndReceive over a pseudo-terminal pair. The device
 * end is first a Terminal on DevicePort, then the test answering by hand. The service is built
 * with the host port, 115200 and 10000. It returns SuccessStatus for a completed exchange and
 * hands back the raw framed reply, which the tests unwrap themselves. The hand-driven test checks
 * that a reply split by a pause is still read through to its closing CR.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using TorviVik;
using TorviVikTerminal;
using Xunit;

namespace ValbeVan.Tests.TorviVik
{
    [Collection("Serial line")]
    public class LanvotorCommunicationServiceTests
    {
        /// <summary>
        /// Checks that the request reached the terminal as a single &lt;Request&gt; element with
        /// its three fields in order. It then strips the two-character ACK CR prefix and the final
        /// CR before parsing, so a reply of length n becomes Substring(2, n - 3).
        /// </summary>
        private static XElement Purchase(string amount, string reference)
        {
            using (var line = new PtyPair())
            using (var terminal = new Terminal(line.DevicePort))
            using (var service = new LanvotorCommunicationService(line.HostPort, 115200, 10000))
            {
                var request = new PaymentRequest { TransactionType = "1", Amount = amount, MerchantReference = reference };
                string response;
                Assert.Equal(LanvotorCommunicationService.SuccessStatus, service.PaymentSendAndReceive(out response, request));
                Assert.Equal("<Request><TransactionType>1</TransactionType><Amount>" + amount + "</Amount><MerchantReference>" + reference + "</MerchantReference></Request>", terminal.LastRequest);
                // the reply comes back framed: ACK CR <Response> CR
                Assert.StartsWith("\u0006\r<Response>", response);
                Assert.EndsWith("</Response>\r", response);
                return XElement.Parse(response.Substring(2, response.Length - 3));
            }
        }

        [Fact]
        public void PurchaseIsApproved()
        {
            // The terminal returns the amount without a decimal point (1500.50 comes back as
            // 150050) and echoes the merchant reference.
            var response = Purchase("1500.50", "ORD-1001");
            Assert.Equal("00", (string)response.Element("ResponseCode"));
            Assert.Equal("150050", (string)response.Element("Amount"));
            Assert.Equal("ORD-1001", (string)response.Element("MerchantReference"));
        }

        [Fact]
        public void DeclinedPurchaseCarriesTheTerminalCode()
        {
            // 10.51 comes back declined with code 51 and amount 1051.
            var response = Purchase("10.51", "ORD-1002");
            Assert.Equal("51", (string)response.Element("ResponseCode"));
            Assert.Equal("1051", (string)response.Element("Amount"));
        }

        [Fact]
        public void ReplyWithAPauseIsReadToItsClosingCr()
        {
            // The test opens DevicePort itself with one-byte buffers and answers from a background
            // task, while the main thread blocks in PaymentSendAndReceive.
            using (var line = new PtyPair())
            using (var input = new FileStream(line.DevicePort, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
            using (var output = new FileStream(line.DevicePort, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
            using (var service = new LanvotorCommunicationService(line.HostPort, 115200, 10000))
            {
                // the terminal answers ENQ CR, then sends its reply to the request in two parts
                Task.Run(() =>
                {
                    var received = "";
                    var buffer = new byte[1024];
                    foreach (var step in new[] { new[] { "\u0005\r", "\u0006\r" }, new[] { "\u0003\r", "\u0006\r<Response>" }, new[] { "", "<ResponseCode>00</ResponseCode></Response>\r" } })
                    {
                        while (!received.EndsWith(step[0], StringComparison.Ordinal))
                            received += Encoding.ASCII.GetString(buffer, 0, input.Read(buffer, 0, buffer.Length));
                        var bytes = Encoding.ASCII.GetBytes(step[1]);
                        output.Write(bytes, 0, bytes.Length);
                        output.Flush();
                        // Before the last part this sleep is the pause the service must wait
                        // through instead of returning after the first read.
                        Thread.Sleep(300);
                    }
                });
                string response;
                Assert.Equal(LanvotorCommunicationService.SuccessStatus, service.PaymentSendAndReceive(out response, new PaymentRequest { TransactionType = "1", Amount = "5.00", MerchantReference = "ORD-1003" }));
                // The whole framed reply, both parts joined, shows the service kept reading up to
                // the closing CR.
                Assert.Equal("\u0006\r<Response><ResponseCode>00</ResponseCode></Response>\r", response);
            }
        }
    }
}
