/*
 * Runs DCLink against a TerminalServer on its default port to check link setup, tracing and the
 * retransmission rules of the framing. A request the terminal refuses with NAK must be sent again,
 * and a reply with a bad CRC must be refused with NAK and accepted once it is resent. Each test
 * gets its own server, started in the constructor after DualConnector.xml is placed beside the
 * loaded DCLink assembly and stopped in Dispose. The collection turns off parallel runs because
 * every test uses the same port.
 */
using System;
using System.Diagnostics;
using System.IO;
using DualConnector;
using DualConnectorTerminal;
using Xunit;

namespace ValbeVan.Tests.DualConnector
{
    /// <summary>
    /// Tests that talk to the terminal stand-in on the port of DualConnector.xml run one at a time.
    /// </summary>
    [CollectionDefinition("DualConnectorTerminal", DisableParallelization = true)]
    public class DualConnectorTerminalCollection
    {
        /// <summary>
        /// DCLink reads DualConnector.xml beside its DLL; under a shadow-copying runner the DLL is
        /// loaded from another folder than the build output, so the file is put there too.
        /// </summary>
        public static void PlaceConfigBesideLibrary()
        {
            // Location is where the runner loaded the DLL from, while CodeBase is where the DLL
            // came from; when both are the same folder the file is already there and nothing is
            // copied.
            var library = typeof(DCLink).Assembly;
            string config = Path.Combine(Path.GetDirectoryName(library.Location), "DualConnector.xml");
            if (!File.Exists(config))
                File.Copy(Path.Combine(Path.GetDirectoryName(new Uri(library.CodeBase).LocalPath), "DualConnector.xml"), config);
        }
    }

    [Collection("DualConnectorTerminal")]
    public class SaFramingTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own server, so NakFirstFrames or CorruptFirstReplies set by
        /// one test does not carry over into another.
        /// </summary>
        private readonly TerminalServer terminal = new TerminalServer(TerminalServer.DefaultPort);

        public SaFramingTests()
        {
            // The config has to be in place before the test body creates any DCLink.
            DualConnectorTerminalCollection.PlaceConfigBesideLibrary();
            terminal.Start();
        }

        public void Dispose()
        {
            terminal.Stop();
        }

        /// <summary>
        /// Sends one purchase (operation code 1, currency 566) through a new link and returns the
        /// response packet, with Exchange's result code in the out parameter; the link is disposed
        /// before the caller checks the server's counters.
        /// </summary>
        private static ISAPacket Purchase(string amount, out int result)
        {
            using (var link = new DCLink())
            {
                Assert.Equal(0, link.InitResources());
                ISAPacket request = new SAPacket { OperationCode = 1, Amount = amount, CurrencyCode = "566", TerminalID = "VCNMULTI" };
                ISAPacket response = new SAPacket();
                result = link.Exchange(ref request, ref response, 30000);
                return response;
            }
        }

        [Fact]
        public void InitResourcesCalledAgainOnTheSameLinkSucceeds()
        {
            using (var link = new DCLink())
            {
                Assert.Equal(0, link.InitResources());
                // A second call on the same link must also return 0.
                Assert.Equal(0, link.InitResources());
            }
        }

        [Fact]
        public void TracedLineWithABraceIsWritten()
        {
            using (var link = new DCLink())
            {
                Assert.Equal(0, link.InitResources());
                // The test passes as long as this write, made while the link is initialised,
                // throws nothing; the braces in the text are the case under test.
                Trace.WriteLine("amount {4200}");
            }
        }

        [Fact]
        public void RequestRefusedWithNakIsSentAgain()
        {
            terminal.NakFirstFrames = 1;

            int result;
            ISAPacket response = Purchase("4200", out result);

            Assert.Equal(0, result);
            // Two frames arrive: the first is refused with NAK and the resend is answered.
            Assert.Equal(2, terminal.FramesReceived);
            Assert.Equal("00", response.ResponseCodeHost);
            Assert.Equal("4200", response.Amount);
        }

        [Fact]
        public void AnswerWithBadCrcIsRefusedWithNakAndTakenWhenResent()
        {
            terminal.CorruptFirstReplies = 1;

            int result;
            ISAPacket response = Purchase("4300", out result);

            Assert.Equal(0, result);
            // The link sends exactly one NAK, for the corrupted first reply; the resent reply then
            // passes its CRC check.
            Assert.Equal(1, terminal.NaksReceived);
            Assert.Equal("00", response.ResponseCodeHost);
            Assert.Equal(1, response.OperationCode);
        }
    }
}
