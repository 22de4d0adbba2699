// Stands in for the card terminal that ECR_POSLINK (020) drives over a serial line (here the device
// end of a socat pty pair). Frames both ways: 4-digit length, then a body of '|'-separated fields, the
// first the operation code, each other field a 2-digit length and its value; the body ends with FS (28).
// The terminal ends its last field with '|' before FS. Operations: 7 ping (answered "7|040000" after
// 250 ms of quiet; a frame that comes in before that supersedes it and the ping goes unanswered),
// 1 sale, 2 reversal, 3 duplicate receipt, 4 pre-authorisation, 5 sales completion, 6 refund.
// Rule: an amount whose minor units end in 51 (e.g. 000000001051) is declined with "0051"; any other
// is approved with "0000". Answers carry the request's audit number, ECR id, amount, transaction number,
// RRN and approval code where it has them; a duplicate receipt repeats an approved sale, pre-authorisation,
// completion or refund of this session by its transaction number ("0025" when it does not know it).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace PosLinkTerminal
{
    public sealed class Terminal : IDisposable
    {
        const char FS = (char)28;

        private readonly FileStream _in;
        private readonly FileStream _out;
        private readonly Dictionary<string, List<string>> _journal = new Dictionary<string, List<string>>();
        private readonly BlockingCollection<string> _chunks = new BlockingCollection<string>();
        private int _tranCount;

        /// <summary>Bodies of the frames read so far (without length and FS), in order.</summary>
        public List<string> Requests { get; } = new List<string>();

        /// <summary>Number of frames answered so far.</summary>
        public int Answered { get; private set; }

        public Terminal(string devicePort)
        {
            _in = new FileStream(devicePort, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            _out = new FileStream(devicePort, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(Run) { IsBackground = true }.Start();
            new Thread(Process) { IsBackground = true }.Start();
        }

        private void Run()
        {
            var buffer = new byte[1024];
            try
            {
                int n;
                while ((n = _in.Read(buffer, 0, buffer.Length)) > 0)
                    _chunks.Add(Encoding.UTF8.GetString(buffer, 0, n));
            }
            catch (Exception)
            {
                // the line is gone (socat stopped or the stand-in disposed)
            }
            _chunks.CompleteAdding();
        }

        private void Process()
        {
            var text = new StringBuilder();
            foreach (var chunk in _chunks.GetConsumingEnumerable())
            {
                text.Append(chunk);
                string body;
                while ((body = NextFrame(text)) != null)
                {
                    lock (Requests)
                        Requests.Add(body);
                    if (body.StartsWith("7|"))
                    {
                        // a frame that arrives before the ping is answered supersedes it
                        string more;
                        while (!HasFrame(text) && _chunks.TryTake(out more, 250))
                            text.Append(more);
                        if (HasFrame(text))
                            continue;
                    }
                    Send(Answer(body.Split('|')));
                    Answered++;
                }
            }
        }

        private static bool HasFrame(StringBuilder text)
        {
            int length;
            return text.Length >= 4 && int.TryParse(text.ToString(0, 4), out length) && text.Length >= 4 + length;
        }

        private static string NextFrame(StringBuilder text)
        {
            while (text.Length >= 4)
            {
                int length;
                if (!int.TryParse(text.ToString(0, 4), out length))
                {
                    text.Remove(0, 1);
                    continue;
                }
                if (text.Length < 4 + length)
                    return null;
                var body = text.ToString(4, length).TrimEnd(FS);
                text.Remove(0, 4 + length);
                return body;
            }
            return null;
        }

        private List<string> Answer(string[] request)
        {
            var values = request.Select(Value).ToArray();
            string op = request[0];
            switch (op)
            {
                case "7":
                    return new List<string> { op, Field("0000") };
                case "3":
                    List<string> original;
                    if (!_journal.TryGetValue(values[3], out original))
                        return new List<string> { op, Field("0025"), Field("UNABLE TO LOCATE RECORD") };
                    return new List<string> { op, Field("0000"), Field("00") }.Concat(original.Skip(3)).ToList();
            }
            // sale, pre-authorisation and refund: audit, ECR id, date, amount, currency, text;
            // completion: audit, ECR id, date, amount, currency, RRN, approval code;
            // reversal: ECR id, date, amount, currency, transaction number
            string amount = op == "2" ? values[3] : values[4];
            if (amount.EndsWith("51"))
                return new List<string> { op, Field("0051"), Field("INSUFFICIENT FUNDS") };
            string tranNumber = op == "2" ? values[5] : (++_tranCount).ToString("000000");
            string date = DateTime.Now.ToString("yyyyMMddHHmmss");
            if (op == "2")
                return new List<string> { op, Field("0000"), Field("REVERSED"), Field(""), Field("2070STUB"), Field(tranNumber), Field(date), Field("STAND-IN/CARD"), Field("") };
            string rrn = op == "5" ? values[6] : date.Substring(2, 6) + tranNumber;
            string approval = op == "5" ? values[7] : tranNumber;
            var reply = new List<string> { op, Field("0000"), Field("APPROVED"), Field(values[1]), Field(values[2]), Field("2070STUB"), Field(tranNumber), Field(date),
                Field(op == "6" ? "REFUND" : op == "4" ? "PREAUTH" : op == "5" ? "COMPLETION" : "SALE"), Field("CARD"), Field("STAND-IN BANK"),
                Field("5399831234561234"), Field(rrn) };
            if (op == "4")
                reply.Add(Field(rrn));
            reply.AddRange(new[] { Field("MASTERCARD"), Field(approval), Field("STAND-IN/CARD"), Field(""), Field("2812"), "12" + amount.PadLeft(12, '0'), Field("0") });
            _journal[tranNumber] = op == "4" ? reply.Where((f, i) => i != 13).ToList() : reply;
            return reply;
        }

        /// <summary>
        /// Drops a field's length prefix: two digits, or one where the value is shorter than ten
        /// characters and the host wrote the length without padding.
        /// </summary>
        private static string Value(string field)
        {
            int length;
            if (field.Length >= 2 && int.TryParse(field.Substring(0, 2), out length) && length == field.Length - 2)
                return field.Substring(2);
            if (field.Length >= 1 && int.TryParse(field.Substring(0, 1), out length) && length == field.Length - 1)
                return field.Substring(1);
            return field;
        }

        private static string Field(string value)
        {
            return value.Length.ToString("00") + value;
        }

        private void Send(List<string> fields)
        {
            var body = string.Join("|", fields) + "|" + FS;
            var bytes = Encoding.ASCII.GetBytes(body.Length.ToString("0000") + body);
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
