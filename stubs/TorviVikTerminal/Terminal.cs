// Stands in for the payment terminal that TorviVik (013) drives over a serial line (here the device
// end of a socat pty pair). ENQ CR is answered ACK CR. A request STX <Request> CR ETX CR (TransactionType,
// Amount in major units such as 1500.50, MerchantReference) is answered ACK CR <Response> CR, the
// Response holding the amount in minor units and the MerchantReference of the request. Rule: an amount
// whose minor units end in 51 (e.g. 10.51) is declined with ResponseCode 51; any other is approved with 00.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace TorviVikTerminal
{
    public sealed class Terminal : IDisposable
    {
        const char STX = (char)0x02;
        const char ETX = (char)0x03;
        const char ENQ = (char)0x05;
        const char ACK = (char)0x06;
        const char CR = (char)0x0D;

        private readonly FileStream _in;
        private readonly FileStream _out;
        private int _count;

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
                    while (text.Length > 0)
                    {
                        var received = text.ToString();
                        if (received.StartsWith("" + ENQ + CR))
                        {
                            text.Remove(0, 2);
                            Send("" + ACK + CR);
                            continue;
                        }
                        int end = received.IndexOf("" + CR + ETX + CR, StringComparison.Ordinal);
                        if (received[0] != STX)
                            text.Remove(0, 1);
                        else if (end < 0)
                            break;
                        else
                        {
                            text.Remove(0, end + 3);
                            Answer(received.Substring(1, end - 1));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // the line is gone (socat stopped or the stand-in disposed)
            }
        }

        private void Answer(string payload)
        {
            LastRequest = payload;
            var request = XElement.Parse(payload);
            long minor = (long)Math.Round(decimal.Parse((string)request.Element("Amount"), CultureInfo.InvariantCulture) * 100);
            bool declined = minor % 100 == 51;
            _count++;
            var response = new XElement("Response",
                new XElement("MaskedPan", "539983******1234"),
                new XElement("ResponseCode", declined ? "51" : "00"),
                new XElement("AuthorizeCode", declined ? "" : _count.ToString("000000")),
                new XElement("CardHolderName", "STAND-IN/CARD"),
                new XElement("Amount", minor),
                new XElement("RetrievalRefNo", DateTime.Now.ToString("yyMMdd") + _count.ToString("000000")),
                new XElement("TerminalID", "2MPT0001"),
                new XElement("TransTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
                new XElement("PaymentMethod", "CARD"),
                new XElement("CardScheme", "MASTERCARD"),
                new XElement("MerchantReference", (string)request.Element("MerchantReference")),
                new XElement("TransactionReference", "MPT" + _count.ToString("0000000000")));
            Send("" + ACK + CR + response.ToString(SaveOptions.DisableFormatting) + CR);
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
