using System;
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
        private static ProcessingResult Sale(double amount, string reference)
        {
            using (var line = new PtyPair())
            using (var terminal = new Terminal(line.DevicePort))
            {
                var manager = new TerminalTransactionManager();
                ProcessingResult result = null;
                var finished = new ManualResetEventSlim();
                manager.ProcessingFinished += r => { result = r; finished.Set(); };
                Assert.Equal(RequestResult.CONNECTED, manager.Connect(line.HostPort, 115200, 8, "One", "Even"));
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
            var result = Sale(10.51, "ORD-1002");
            Assert.Equal(TransactionStatus.FAILED, result.Status);
            Assert.Equal("51", result.TranData.ResponseCode);
            Assert.Equal("Not sufficient funds", result.TranData.ResponseCodeDescription);
        }
    }
}
