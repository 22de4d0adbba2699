/*
 * Tests UPSLECR's purchase, reversal, refund and reconciliation calls against a TerminalServer on
 * the fixed TerminalServer.DefaultPort. xUnit creates a new instance per test, so each test gets
 * its own server and UPSLECR. The server is started in the constructor after
 * PlaceConfigBesideLibrary and stopped in Dispose. The "DualConnectorTerminal" collection keeps
 * these tests from running in parallel, which the shared fixed port requires. Each call reports
 * problems through its out error string, which every test expects to be empty.
 */
using System;
using DualConnectorTerminal;
using TELVITO;
using TELVITO.IObjects;
using Xunit;

namespace ValbeVan.Tests.TELVITO
{
    [Collection("DualConnectorTerminal")]
    public class UPSLECRTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor, so the server exists before Start is
        /// called.
        /// </summary>
        private readonly TerminalServer terminal = new TerminalServer(TerminalServer.DefaultPort);
        private readonly UPSLECR ecr = new UPSLECR();

        public UPSLECRTests()
        {
            ValbeVan.Tests.DualConnector.DualConnectorTerminalCollection.PlaceConfigBesideLibrary();
            terminal.Start();
        }

        public void Dispose()
        {
            terminal.Stop();
        }

        [Fact]
        public void PurchaseIsApprovedWithTheRequestValues()
        {
            string error;
            // AMOUNT is a digit string without a decimal point. It comes back unchanged, and so
            // does ADDITIONAL_DATA, as AdditionalData. The terminal adds a 12-character reference
            // number, currency code 566 and card type VISA.
            CPOSResponse response = ecr.Purchase(new CPOSRequest { AMOUNT = "125000", TERMINALID = "VCNMULTI", ADDITIONAL_DATA = "INV-1001" }, out error);

            Assert.Equal("", error);
            Assert.Equal("00", response.ResponseCodeHost);
            Assert.Equal("125000", response.Amount);
            Assert.Equal("566", response.CurrencyCode);
            Assert.Equal("INV-1001", response.AdditionalData);
            Assert.Equal(12, response.ReferenceNumber.Length);
            Assert.Equal("VISA", response.CardType);
        }

        [Fact]
        public void PurchaseWithDeclinedAmountIsDeclined()
        {
            string error;
            // Amount 100051 is declined with host code 51 and text DECLINED, yet error stays
            // empty: a decline is an ordinary response, not a failed call.
            CPOSResponse response = ecr.Purchase(new CPOSRequest { AMOUNT = "100051", TERMINALID = "VCNMULTI" }, out error);

            Assert.Equal("", error);
            Assert.Equal("51", response.ResponseCodeHost);
            Assert.Equal("DECLINED", response.TextResponse);
        }

        [Fact]
        public void ReversalKeepsTheAuthorisationCode()
        {
            string error;
            // Reversal takes its amount from the decimal cancellationAmount rather than AMOUNT.
            // The expected text is built the same way, with 1250m.ToString(), giving "1250".
            CPOSResponse response = ecr.Reversal(new CPOSRequest { cancellationAmount = 1250m, TERMINALID = "VCNMULTI", AUTHORISATIONCODE = "654321" }, out error);

            Assert.Equal("", error);
            Assert.Equal("00", response.ResponseCodeHost);
            // The response carries operation code 0x04 and keeps the authorisation code that was
            // sent.
            Assert.Equal(0x04, response.OperationCode);
            Assert.Equal("654321", response.AuthorizationCode);
            Assert.Equal(1250m.ToString(), response.Amount);
        }

        [Fact]
        public void RefundIsApproved()
        {
            string error;
            // Refund reads refundAmount and reports operation code 0x1D.
            CPOSResponse response = ecr.Refund(new CPOSRequest { refundAmount = 700m, TERMINALID = "VCNMULTI" }, out error);

            Assert.Equal("", error);
            Assert.Equal("00", response.ResponseCodeHost);
            Assert.Equal(0x1D, response.OperationCode);
            Assert.Equal(700m.ToString(), response.Amount);
        }

        [Fact]
        public void ReconciliationReturnsTheTotalsSinceTheLastOne()
        {
            string error;
            // The server and the UPSLECR are both new for this test, so the totals cover only
            // these three calls. That gives 2 debits worth 2000 + 3000 = 5000, and 1 credit worth
            // 500.
            ecr.Purchase(new CPOSRequest { AMOUNT = "2000", TERMINALID = "VCNMULTI" }, out error);
            ecr.Purchase(new CPOSRequest { AMOUNT = "3000", TERMINALID = "VCNMULTI" }, out error);
            ecr.Refund(new CPOSRequest { refundAmount = 500m, TERMINALID = "VCNMULTI" }, out error);

            CPOSResponse response = ecr.Reconciliation("VCNMULTI", out error);

            Assert.Equal("", error);
            Assert.Equal("00", response.ResponseCodeHost);
            Assert.Equal("2", response.DebitCount);
            Assert.Equal("5000", response.DebitAmount);
            Assert.Equal("1", response.CreditCount);
            Assert.Equal("500", response.CreditAmount);
        }
    }
}
