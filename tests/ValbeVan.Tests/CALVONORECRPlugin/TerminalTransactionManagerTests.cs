/*
 * Tests TerminalTransactionManager end to end over a socat pseudo-terminal pair: the manager opens
 * HostPort, and the device end is played either by a Terminal on DevicePort or by the test itself
 * writing to DevicePort. Outcomes arrive asynchronously through ProcessingFinished, so each test
 * captures the ProcessingResult in a closure and blocks on a ManualResetEventSlim for at most 20
 * seconds before disconnecting and asserting. The "Serial line" collection keeps these tests from
 * running in parallel with the other tests that share it.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using CALVONOR.ECRPlugin;
using CalvonorEcrTerminal;
using ValbeVan.Tests.TorviVik;
using Xunit;

namespace ValbeVan.Tests.CALVONORECRPlugin
{
    [Collection("Serial line")]
    public class TerminalTransactionManagerTests
    {
        /// <summary>
        /// Runs one card sale against a fresh Terminal and returns whatever ProcessingFinished
        /// delivered. It also checks that the request the terminal received carries the reference
        /// and the amount with two decimals in the invariant culture. For example, 12.5 must appear
        /// as &lt;Amount&gt;12.50&lt;/Amount&gt; whatever the machine's culture.
        /// </summary>
        private static ProcessingResult Sale(double amount, string reference)
        {
            using (var line = new PtyPair())
            using (var terminal = new Terminal(line.DevicePort))
            {
                var manager = new TerminalTransactionManager();
                ProcessingResult result = null;
                var finished = new ManualResetEventSlim();
                // The handler is attached before Connect and SendPaymentRequest, so a reply that
                // comes back quickly cannot be missed. The 20-second Wait turns a lost reply into
                // a failed assertion instead of a hang.
                manager.ProcessingFinished += r => { result = r; finished.Set(); };
                Assert.Equal(RequestResult.CONNECTED, manager.Connect(line.HostPort, 115200, 8, "One", "Even"));
                // PROCESSING means the request was accepted. The outcome comes later through the
                // event, not as this return value.
                Assert.Equal(RequestResult.PROCESSING, manager.SendPaymentRequest(amount, reference, PaymentMode.CARD));
                Assert.True(finished.Wait(TimeSpan.FromSeconds(20)), "ProcessingFinished was not raised");
                manager.DisConnect();
                Assert.Contains("<ReferenceNumber>" + reference + "</ReferenceNumber>", terminal.LastRequest);
                Assert.Contains("<Amount>" + amount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "</Amount>", terminal.LastRequest);
                return result;
            }
        }

        [Fact]
        public void SaleIsApprovedThroughProcessingFinished()
        {
            var result = Sale(12.5, "ORD-1001");
            Assert.Equal(TransactionStatus.SUCCESS, result.Status);
            Assert.Equal("00", result.TranData.ResponseCode);
            Assert.Equal("Approved or completed successfully", result.TranData.ResponseCodeDescription);
            Assert.Equal("ORD-1001", result.TranData.RetrievalReferenceNumber);
            Assert.Equal("CARD", result.TranData.PaymentMode);
        }

        [Fact]
        public void DeclinedSaleIsReportedFailedWithItsCode()
        {
            // The terminal declines this 10.51 sale with code 51. The manager reports it as FAILED
            // but still keeps the code and its description in TranData.
            var result = Sale(10.51, "ORD-1002");
            Assert.Equal(TransactionStatus.FAILED, result.Status);
            Assert.Equal("51", result.TranData.ResponseCode);
            Assert.Equal("Not sufficient funds", result.TranData.ResponseCodeDescription);
        }

        [Fact]
        public void ReplyArrivingInChunksIsReadWhole()
        {
            // Here the test plays the terminal itself. It opens DevicePort twice with one-byte
            // buffers, so each write goes to the line at once instead of waiting in a buffer.
            using (var line = new PtyPair())
            using (var input = new FileStream(line.DevicePort, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
            using (var output = new FileStream(line.DevicePort, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
            {
                var manager = new TerminalTransactionManager();
                ProcessingResult result = null;
                var finished = new ManualResetEventSlim();
                manager.ProcessingFinished += r => { result = r; finished.Set(); };
                Assert.Equal(RequestResult.CONNECTED, manager.Connect(line.HostPort, 115200, 8, "One", "Even"));
                Assert.Equal(RequestResult.PROCESSING, manager.SendPaymentRequest(12.5, "ORD-1003", PaymentMode.CARD));
                var request = "";
                var buffer = new byte[1024];
                // Reads until the closing </Request>, so the reply is sent only after the whole
                // request has arrived.
                while (!request.Contains("</Request>"))
                    request += Encoding.UTF8.GetString(buffer, 0, input.Read(buffer, 0, buffer.Length));
                // the terminal's ACK and the first few characters of its reply come before the rest
                foreach (var chunk in new[] { "\u0006<Res", "ponse><Responsecode>00</Responsecode></Response>" })
                {
                    var bytes = Encoding.UTF8.GetBytes(chunk);
                    output.Write(bytes, 0, bytes.Length);
                    output.Flush();
                    // The pause lets the manager receive the first chunk on its own before the
                    // rest. A SUCCESS result therefore shows that it waited for the complete
                    // <Response> before parsing.
                    Thread.Sleep(300);
                }
                Assert.True(finished.Wait(TimeSpan.FromSeconds(20)), "ProcessingFinished was not raised");
                manager.DisConnect();
                Assert.Equal(TransactionStatus.SUCCESS, result.Status);
            }
        }
    }
}
