// Stands in for the card terminal that CALVONOR.ECRPlugin (012) drives over a serial line (here the
// device end of a socat pty pair). It reads ENQ CR and a Request XML (PaymentMode, ReferenceNumber,
// Amount), answers ACK, then a Response XML, then CR LF 3.5 s later. Rule: an Amount whose cents are
// 51 (e.g. 10.51) is declined with Responsecode 51; any other is approved with 00. The reply carries
// the request's ReferenceNumber as RetrievalReferenceNumber and its PaymentMode. The closing CR LF comes
// late because the plugin reads a started reply on until it parses (3 s at most), and under Mono ReadExisting waits
// for a byte rather than returning empty: the CR LF is that byte.
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace CalvonorEcrTerminal
{
    public sealed class Terminal : IDisposable
    {
        const char ACK = (char)6;

        private readonly FileStream _in;
        private readonly FileStream _out;
        private int _authCount;

        /// <summary>The last request read.</summary>
        public string LastRequest { get; private set; }

        public Terminal(string devicePort)
        {
            _in = new FileStream(devicePort, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            _out = new FileStream(devicePort, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(Run) { IsBackground = true }.Start();
        }

        private void Run()
        {
            var text = new StringBuilder();
            var buffer = new byte[1024];
            try
            {
                int n;
                while ((n = _in.Read(buffer, 0, buffer.Length)) > 0)
                {
                    text.Append(Encoding.UTF8.GetString(buffer, 0, n));
                    var received = text.ToString();
                    int end = received.IndexOf("</Request>", StringComparison.Ordinal);
                    if (end < 0)
                        continue;
                    end += "</Request>".Length;
                    int start = received.IndexOf('<');
                    text.Remove(0, end);
                    Answer(received.Substring(start, end - start));
                }
            }
            catch (Exception)
            {
                // the line is gone (socat stopped or the stand-in disposed)
            }
        }

        private void Answer(string xml)
        {
            LastRequest = xml;
            var request = XDocument.Parse(xml).Root;
            string amount = (string)request.Element("Amount") ?? "";
            bool declined = amount.EndsWith(".51");
            Send(ACK.ToString());
            Thread.Sleep(100);
            var response = new XElement("Response",
                new XElement("MaskedPan", "539983******1234"),
                new XElement("Responsecode", declined ? "51" : "00"),
                new XElement("Authorizationcode", declined ? "" : (++_authCount).ToString("000000")),
                new XElement("RetrievalReferenceNumber", (string)request.Element("ReferenceNumber")),
                new XElement("CardType", "MASTERCARD"),
                new XElement("ExpireDate", "2812"),
                new XElement("TerminalID", "2058STUB"),
                new XElement("CardHolderName", "STAND-IN/CARD"),
                new XElement("PaymentMode", (string)request.Element("PaymentMode")));
            Send(new XDeclaration("1.0", "utf-8", null) + response.ToString(SaveOptions.DisableFormatting));
            Thread.Sleep(3500);
            Send("\r\n");
        }

        private void Send(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            _out.Write(bytes, 0, bytes.Length);
            _out.Flush();
        }

        public void Dispose()
        {
            _out.Dispose();
            _in.Dispose();
        }
    }
}
