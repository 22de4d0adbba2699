/*
 * Drives POS_MANAGER's operations over a socat pty pair against the PosLink test terminal, and
 * checks both the frame each operation writes and the fields parsed from the reply. DataReceived
 * is not raised on Mono, so the test waits until the terminal has answered and then raises the
 * event itself through reflection, once for each reply the manager is waiting on. Every operation
 * needs a ready terminal first. Run therefore pings once on its own, then lets the operation ping
 * again and send its frame, and uses the terminal's answer count to know when each reply is ready.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ECR_POSLINK;
using PosLinkTerminal;
using ValbeVan.Tests.TorviVik;
using Xunit;

namespace ValbeVan.Tests.ECRPOSLINK
{
    /// <summary>
    /// POS_MANAGER waits for SerialPort.DataReceived, which Mono never raises: once the terminal
    /// stand-in has answered, the test raises that event on the manager's port, and the manager's own
    /// handler reads the reply from the port and parses it.
    /// </summary>
    [Collection("Serial line")]
    public class POS_MANAGERTests : IDisposable
    {
        /// <summary>
        /// A new pty pair for each test instance: the terminal opens the device end, and Request
        /// points the manager at HostPort.
        /// </summary>
        private readonly PtyPair _line = new PtyPair();
        private readonly Terminal _terminal;

        public POS_MANAGERTests()
        {
            _terminal = new Terminal(_line.DevicePort);
        }

        public void Dispose()
        {
            _terminal.Dispose();
            _line.Dispose();
        }

        private POS_REQUEST Request(double amount)
        {
            // COMPORT is the host end of this test's pty; AUDIT_NUMBER and ECR_ID reappear in the
            // frames and responses that the tests assert on.
            return new POS_REQUEST { AUDIT_NUMBER = "AUD001", ECR_ID = "ECR00001", AMOUNT = amount, CURRENCY = "566", COMPORT = _line.HostPort, BAUDRATE = 115200, TIMEOUT_SECONDS = 30 };
        }

        private static void RaiseDataReceived()
        {
            // The manager's port sits in a private static field named comPort, so the event goes
            // to whichever port that field holds at the moment of the call.
            var port = (SerialPort)typeof(POS_MANAGER).GetField("comPort", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // SerialDataReceivedEventArgs has no public constructor, so the non-public one is
            // called with SerialData.Chars.
            var args = Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { SerialData.Chars }, null);
            // Invoking the protected OnDataReceived runs the handlers attached to the port, the
            // manager's included, on the calling thread.
            typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerialDataReceivedEventArgs) }, null)
                .Invoke(port, new[] { args });
        }

        private void WaitForAnswers(int count)
        {
            // Polls the terminal's Answered count every 20 ms for up to 10 seconds; if the count
            // is not reached in time, the failing assertion ends the test.
            var deadline = DateTime.Now.AddSeconds(10);
            while (_terminal.Answered < count)
            {
                Assert.True(DateTime.Now < deadline, "the terminal stand-in did not answer");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Pings (every operation first needs a ready terminal), then runs the operation; returns its
        /// response and the frame the terminal got for it.
        /// </summary>
        private POS_Response Run(POS_REQUEST request, Func<POS_MANAGER, POS_Response> operation, out string frame, POS_MANAGER manager = null)
        {
            // Passing in a manager lets two Run calls share it; without one, each call creates a
            // new manager.
            manager = manager ?? new POS_MANAGER();
            // Answer counts are measured from this baseline, because earlier Run calls on the same
            // terminal have already raised the count.
            int answered = _terminal.Answered;
            var ping = Task.Run(() => manager.Ping(request));
            WaitForAnswers(answered + 1);
            lock (_terminal.Requests)
                Assert.Equal("7|040000", _terminal.Requests[_terminal.Requests.Count - 1]);
            // The event is raised only after the answer has been counted, so the manager's handler
            // finds the reply already waiting on the port.
            RaiseDataReceived();
            Assert.True(ping.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("0000", ping.Result.RESPONSE_CODE);
            Assert.Equal("Terminal Ready!", ping.Result.RESPONSE_DESCRPTION);

            // the operation pings again and, once that ping is answered, sends its frame
            var task = Task.Run(() => operation(manager));
            // The count reaches +2 when the operation's own ping is answered; raising the event
            // then lets the operation send its frame, and the answer to that frame makes +3.
            WaitForAnswers(answered + 2);
            RaiseDataReceived();
            WaitForAnswers(answered + 3);
            RaiseDataReceived();
            Assert.True(task.Wait(TimeSpan.FromSeconds(10)));
            lock (_terminal.Requests)
                frame = _terminal.Requests[_terminal.Requests.Count - 1];
            return task.Result;
        }

        [Fact]
        public void PaymentSendsTheSaleFrameAndParsesTheApproval()
        {
            string frame;
            var response = Run(Request(12.5), m => m.Payment(Request(12.5)), out frame);
            // After operation code 1, each field is a two-digit length followed by its value:
            // audit number, ECR id, a 14-digit value, the amount as 12 digits of minor units (12.5
            // gives 000000001250), currency 566 and a trailing 00.
            Assert.Matches(@"^1\|06AUD001\|08ECR00001\|14\d{14}\|12000000001250\|03566\|00$", frame);
            Assert.Equal("0000", response.RESPONSE_CODE);
            Assert.Equal("APPROVED", response.RESPONSE_DESCRPTION);
            Assert.Equal("AUD001", response.AUDIT_NUMBER);
            Assert.Equal("ECR00001", response.ECR_ID);
            Assert.Equal(12.5, response.AMOUNT);
            Assert.Equal("539983******1234", response.MASKED_PAN);
            Assert.Equal("SALE", response.TRANSACTION_TYPE);
        }

        [Fact]
        public void DeclinedPaymentCarriesTheTerminalCode()
        {
            string frame;
            var response = Run(Request(10.51), m => m.Payment(Request(10.51)), out frame);
            // The test expects 10.51 to be declined and the terminal's two-digit code to appear
            // widened to 0051 in RESPONSE_CODE and STATUS_CODE.
            Assert.Contains("|12000000001051|", frame);
            Assert.Equal("0051", response.RESPONSE_CODE);
            Assert.Equal("INSUFFICIENT FUNDS", response.RESPONSE_DESCRPTION);
            Assert.Equal("0051", response.STATUS_CODE);
        }

        [Fact]
        public void SecondPaymentOnTheSameManagerGetsItsOwnReply()
        {
            // Both payments share one manager, so the second response must be the decline and not
            // a leftover of the first approval.
            var manager = new POS_MANAGER();
            string frame;
            Run(Request(12.5), m => m.Payment(Request(12.5)), out frame, manager);
            var response = Run(Request(10.51), m => m.Payment(Request(10.51)), out frame, manager);
            Assert.Equal("0051", response.RESPONSE_CODE);
        }

        [Fact]
        public void ReversalSendsTheTransactionNumber()
        {
            var request = Request(12.5);
            request.TRAN_NUMBER = "000042";
            string frame;
            var response = Run(request, m => m.Reversal(request), out frame);
            // Reversal is operation 2 and carries no audit number; the transaction number comes
            // last, as 06000042.
            Assert.Matches(@"^2\|08ECR00001\|14\d{14}\|12000000001250\|03566\|06000042$", frame);
            Assert.Equal("0000", response.RESPONSE_CODE);
            Assert.Equal("REVERSED", response.RESPONSE_DESCRPTION);
            Assert.Equal("000042", response.TRAN_NUMBER);
        }

        [Fact]
        public void DuplicateReceiptRepeatsTheSale()
        {
            string frame;
            var sale = Run(Request(12.5), m => m.Payment(Request(12.5)), out frame);
            var request = Request(0);
            // The sale's TRAN_NUMBER picks the transaction to reprint, and the duplicate must
            // return the sale's RRN1 and amount.
            request.TRAN_NUMBER = sale.TRAN_NUMBER;
            var response = Run(request, m => m.Print_Duplicate_Reciept(request), out frame);
            Assert.Matches(@"^3\|08ECR00001\|14\d{14}\|06" + sale.TRAN_NUMBER + "$", frame);
            Assert.Equal("0000", response.RESPONSE_CODE);
            Assert.Equal("00", response.DUPLICATE_RESPONSE_CODE);
            Assert.Equal(sale.TRAN_NUMBER, response.TRAN_NUMBER);
            Assert.Equal(sale.RRN1, response.RRN1);
            Assert.Equal(12.5, response.AMOUNT);
        }

        [Fact]
        public void PreAuthorisationParsesBothReferences()
        {
            string frame;
            var response = Run(Request(40), m => m.Pre_Authorisation(Request(40)), out frame);
            Assert.Matches(@"^4\|06AUD001\|08ECR00001\|14\d{14}\|12000000004000\|03566\|00$", frame);
            Assert.Equal("0000", response.RESPONSE_CODE);
            Assert.Equal("PREAUTH", response.TRANSACTION_TYPE);
            // Pre-authorisation is operation 4, and both reference fields must hold the same
            // value.
            Assert.Equal(response.RRN1, response.RRN2);
            Assert.Equal("MASTERCARD", response.CARD_TYPE);
            Assert.Equal(40, response.AMOUNT);
        }

        [Fact]
        public void SalesCompletionSendsTheAuthorisation()
        {
            var request = Request(35);
            request.RRN = "261213000007";
            request.APPROVAL_CODE = "000007";
            string frame;
            var response = Run(request, m => m.Sales_Completion(request), out frame);
            // Operation 5 adds the 12-digit RRN and the approval code after the currency, each
            // with its own length prefix.
            Assert.Matches(@"^5\|06AUD001\|08ECR00001\|14\d{14}\|12000000003500\|03566\|12261213000007\|06000007$", frame);
            Assert.Equal("0000", response.RESPONSE_CODE);
            Assert.Equal("261213000007", response.RRN1);
            Assert.Equal("000007", response.APPROVAL_CODE);
            Assert.False(string.IsNullOrEmpty(response.ID));
            Assert.Equal(35, response.AMOUNT);
        }

        [Fact]
        public void ReplyWithAShortHeaderEndsThePaymentWithoutWaitingForTheTimeout()
        {
            using (var line = new PtyPair())
            using (var device = new FileStream(line.DevicePort, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
            {
                var request = Request(12.5);
                request.COMPORT = line.HostPort;
                var payment = Task.Run(() => new POS_MANAGER().Payment(request));
                // Reads until byte 28, which ends a frame here; the first such byte closes the
                // ping frame.
                while (device.ReadByte() != 28) { } // the ping
                // Raising the event with no reply written is enough for the manager to go on and
                // send the sale frame.
                RaiseDataReceived();
                while (device.ReadByte() != 28) { } // the sale
                // Just the two bytes '0' and '1' are written, too short for a reply header; the
                // 200 ms pause lets them reach the host end before the handler reads.
                device.Write(new[] { (byte)'0', (byte)'1' }, 0, 2);
                device.Flush();
                Thread.Sleep(200);
                RaiseDataReceived();

                Assert.True(payment.Wait(TimeSpan.FromSeconds(10)));
                // The manager must end with code 99 because of the short header, instead of
                // reporting a communication timeout.
                Assert.Equal("99", payment.Result.RESPONSE_CODE);
                Assert.NotEqual("Communication Timeout", payment.Result.STATUS_DESCRIPTION);
            }
        }

        [Fact]
        public void RefundSendsTheRefundFrame()
        {
            string frame;
            var response = Run(Request(7.25), m => m.Refund(Request(7.25)), out frame);
            // Refund is operation 6, and 7.25 is sent as 000000000725.
            Assert.Matches(@"^6\|06AUD001\|08ECR00001\|14\d{14}\|12000000000725\|03566\|00$", frame);
            Assert.Equal("0000", response.RESPONSE_CODE);
            Assert.Equal("REFUND", response.TRANSACTION_TYPE);
            Assert.Equal(7.25, response.AMOUNT);
        }
    }
}
