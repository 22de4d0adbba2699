// Stands in for the Teller main program on the far end of Evlator.Till's (018) serial line (here the
// device end of a socat pty pair). The till writes "reference,amountInMinorUnits" with no terminator:
// each read is taken as one request. The answer is "code|hash" and LF, where hash is the lower-case hex
// SHA1 of "sharedKey,request" with the key this teller was given. Rule: an amount ending in 51 (e.g.
// 1051) gets code 51 (declined); any other gets code 0 (approved). Anything without a comma (such as the
// till's "-3" after a timeout) is not answered.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace EvlatorTeller
{
    public sealed class Teller : IDisposable
    {
        private readonly string _sharedKey;
        private readonly FileStream _in;
        private readonly FileStream _out;

        public string LastRequest { get; private set; }

        public Teller(string devicePort, string sharedKey)
        {
            _sharedKey = sharedKey;
            _in = new FileStream(devicePort, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            _out = new FileStream(devicePort, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(Run) { IsBackground = true }.Start();
        }

        private void Run()
        {
            var buffer = new byte[1024];
            try
            {
                int n;
                while ((n = _in.Read(buffer, 0, buffer.Length)) > 0)
                {
                    var request = Encoding.UTF8.GetString(buffer, 0, n);
                    var parts = request.Split(',');
                    if (parts.Length != 2)
                        continue;
                    LastRequest = request;
                    string code = parts[1].Trim().EndsWith("51") ? "51" : "0";
                    var bytes = Encoding.UTF8.GetBytes(code + "|" + Sha1Hex(_sharedKey + "," + request) + "\n");
                    _out.Write(bytes, 0, bytes.Length);
                    _out.Flush();
                }
            }
            catch (Exception)
            {
                // the line is gone (socat stopped or the stand-in disposed)
            }
        }

        private static string Sha1Hex(string text)
        {
            using (var sha1 = SHA1.Create())
            {
                var hex = new StringBuilder();
                foreach (var b in sha1.ComputeHash(Encoding.UTF8.GetBytes(text)))
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }

        public void Dispose()
        {
            _out.Dispose();
            _in.Dispose();
        }
    }
}
