// Stands in for the card terminal that DualConnector (001) reaches over TCP. It speaks the SA link:
// frame [STX|SOH][len lo][len hi][body][crc hi][crc lo], CRC-16 (polynomial 0x8005, start 0) over
// everything before the CRC; each good frame is answered with ACK, a bad one with NAK; EOT ends the
// session. The body is fields [id][len lo][len hi][data] (text in code page 1251, numbers as digits).
// Operations: 1 purchase, 4 reversal, 0x1D refund, 0x3B reconciliation (totals since the last one,
// then cleared), 26 connection check. Rule: an amount whose text ends in "51" is declined with host
// code "51"; any other amount is approved with "00". The answer repeats the request's operation,
// amount, currency and terminal, with a new RRN and authorisation code (a reversal keeps the code it
// was given); the purchase reference (sent in the text field) comes back in the additional data and
// on the receipt, which ends with the card type after the "0xDE^^" marker.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DualConnectorTerminal
{
    public class TerminalServer : IDisposable
    {
        public const int DefaultPort = 27015;

        const byte SOH = 1, STX = 2, EOT = 4, ACK = 6, NAK = 21;

        // field ids of the SA body that the terminal reads or answers
        const byte F_AMOUNT = 0, F_CURRENCY = 2, F_AUTH_CODE = 9, F_RRN = 10, F_RESPONSE_CODE = 11,
            F_TEXT = 15, F_OPER = 18, F_STAN = 19, F_TERMINAL = 20, F_DEB_AMN = 22, F_DEB_CNT = 23,
            F_CRED_AMN = 24, F_CRED_CNT = 25, F_DEB_VOID_AMN = 34, F_DEB_VOID_CNT = 35,
            F_ADDITIONAL_DATA = 55, F_RECEIPT = 56;

        const int OP_PURCHASE = 1, OP_REVERSAL = 4, OP_REFUND = 0x1D, OP_RECONCILIATION = 0x3B, OP_CHECK = 26;

        static readonly Encoding Text = Encoding.GetEncoding(1251);

        readonly TcpListener listener;
        Thread acceptThread;
        volatile bool running;
        readonly object sync = new object();
        int stan;
        decimal debitAmount, creditAmount, voidAmount;
        int debitCount, creditCount, voidCount;

        /// <summary>Received frames to answer with NAK before taking one (a noisy line).</summary>
        public int NakFirstFrames { get; set; }
        /// <summary>Answers to send first with a broken CRC.</summary>
        public int CorruptFirstReplies { get; set; }
        /// <summary>Frames received, counting the ones answered with NAK.</summary>
        public int FramesReceived { get; private set; }
        /// <summary>NAKs received for answers.</summary>
        public int NaksReceived { get; private set; }

        public TerminalServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            // a new stand-in can take the port again at once after the last one stopped
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            running = true;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true };
            acceptThread.Start();
        }

        public void Stop()
        {
            running = false;
            listener.Stop();
        }

        public void Dispose()
        {
            Stop();
        }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                stream.ReadTimeout = 60000;
                var fields = new Dictionary<byte, byte[]>();
                try
                {
                    while (running)
                    {
                        int b = stream.ReadByte();
                        if (b < 0 || b == EOT)
                            return;
                        if (b != STX && b != SOH)
                            continue;
                        int lo = ReadByte(stream), hi = ReadByte(stream);
                        byte[] frame = new byte[3 + (lo | hi << 8)];
                        frame[0] = (byte)b;
                        frame[1] = (byte)lo;
                        frame[2] = (byte)hi;
                        ReadExact(stream, frame, 3, frame.Length - 3);
                        int crc = ReadByte(stream) << 8 | ReadByte(stream);
                        FramesReceived++;
                        if (crc != Crc16(frame, frame.Length) || NakFirstFrames > 0)
                        {
                            if (NakFirstFrames > 0)
                                NakFirstFrames--;
                            stream.WriteByte(NAK);
                            continue;
                        }
                        stream.WriteByte(ACK);
                        if (!ReadFields(frame, fields))
                            continue;
                        if (b == SOH)
                            continue;
                        byte[] reply = MakeFrame(Answer(fields));
                        fields.Clear();
                        if (!SendReply(stream, reply))
                            return;
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Sends the answer until it is acknowledged: a NAK makes a resend, at most three sends.
        /// </summary>
        bool SendReply(NetworkStream stream, byte[] reply)
        {
            for (int i = 0; i < 3; i++)
            {
                byte[] toSend = reply;
                if (CorruptFirstReplies > 0)
                {
                    CorruptFirstReplies--;
                    toSend = (byte[])reply.Clone();
                    toSend[toSend.Length - 1] ^= 0xFF;
                }
                stream.Write(toSend, 0, toSend.Length);
                int b = stream.ReadByte();
                if (b == ACK)
                    return true;
                if (b != NAK)
                    return false;
                NaksReceived++;
            }
            return false;
        }

        Dictionary<byte, string> Answer(Dictionary<byte, byte[]> request)
        {
            int oper = int.Parse(Field(request, F_OPER) ?? "0", CultureInfo.InvariantCulture);
            string amount = Field(request, F_AMOUNT);
            var reply = new Dictionary<byte, string>();
            reply[F_OPER] = oper.ToString(CultureInfo.InvariantCulture);
            reply[F_TERMINAL] = Field(request, F_TERMINAL);
            reply[F_CURRENCY] = Field(request, F_CURRENCY);
            reply[F_AMOUNT] = amount;
            int number;
            lock (sync)
            {
                number = ++stan;
            }
            reply[F_STAN] = number.ToString(CultureInfo.InvariantCulture);

            if (oper == OP_RECONCILIATION)
            {
                lock (sync)
                {
                    reply[F_DEB_AMN] = debitAmount.ToString(CultureInfo.InvariantCulture);
                    reply[F_DEB_CNT] = debitCount.ToString(CultureInfo.InvariantCulture);
                    reply[F_CRED_AMN] = creditAmount.ToString(CultureInfo.InvariantCulture);
                    reply[F_CRED_CNT] = creditCount.ToString(CultureInfo.InvariantCulture);
                    reply[F_DEB_VOID_AMN] = voidAmount.ToString(CultureInfo.InvariantCulture);
                    reply[F_DEB_VOID_CNT] = voidCount.ToString(CultureInfo.InvariantCulture);
                    debitAmount = creditAmount = voidAmount = 0;
                    debitCount = creditCount = voidCount = 0;
                }
                reply[F_RESPONSE_CODE] = "00";
                reply[F_TEXT] = "RECONCILED";
                return reply;
            }
            if (oper == OP_CHECK)
            {
                reply[F_RESPONSE_CODE] = "00";
                reply[F_TEXT] = "CONNECTED";
                return reply;
            }
            if (oper != OP_PURCHASE && oper != OP_REVERSAL && oper != OP_REFUND)
            {
                reply[F_RESPONSE_CODE] = "12";
                reply[F_TEXT] = "INVALID TRANSACTION";
                return reply;
            }

            decimal value = 0;
            bool approved = amount != null && !amount.EndsWith("51") &&
                decimal.TryParse(amount.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out value);
            if (!approved)
            {
                reply[F_RESPONSE_CODE] = "51";
                reply[F_TEXT] = "DECLINED";
                return reply;
            }
            lock (sync)
            {
                if (oper == OP_PURCHASE) { debitAmount += value; debitCount++; }
                else if (oper == OP_REFUND) { creditAmount += value; creditCount++; }
                else { voidAmount += value; voidCount++; }
            }
            string rrn = DateTime.Now.ToString("yyMMdd", CultureInfo.InvariantCulture) + number.ToString("D6", CultureInfo.InvariantCulture);
            string reference = Field(request, F_TEXT);
            reply[F_RESPONSE_CODE] = "00";
            reply[F_TEXT] = "APPROVED";
            reply[F_RRN] = rrn;
            reply[F_AUTH_CODE] = oper == OP_REVERSAL && Field(request, F_AUTH_CODE) != null
                ? Field(request, F_AUTH_CODE) : (number * 7919 % 1000000).ToString("D6", CultureInfo.InvariantCulture);
            reply[F_ADDITIONAL_DATA] = reference;
            reply[F_RECEIPT] = string.Format(CultureInfo.InvariantCulture,
                "TERMINAL {0}~AMOUNT {1}~REF {2}~RRN {3}~AUTH {4}~0xDE^^VISA~~",
                reply[F_TERMINAL], amount, reference, rrn, reply[F_AUTH_CODE]);
            return reply;
        }

        static string Field(Dictionary<byte, byte[]> fields, byte id)
        {
            byte[] data;
            return fields.TryGetValue(id, out data) ? Text.GetString(data) : null;
        }

        /// <summary>
        /// Adds the body fields of a frame; a field already there (split over SOH parts) is continued.
        /// </summary>
        static bool ReadFields(byte[] frame, Dictionary<byte, byte[]> fields)
        {
            for (int pos = 3; pos < frame.Length; )
            {
                if (pos + 3 > frame.Length)
                    return false;
                int len = frame[pos + 1] | frame[pos + 2] << 8;
                if (pos + 3 + len > frame.Length)
                    return false;
                byte[] data = new byte[len];
                Array.Copy(frame, pos + 3, data, 0, len);
                byte[] old;
                if (fields.TryGetValue(frame[pos], out old))
                {
                    byte[] joined = new byte[old.Length + len];
                    old.CopyTo(joined, 0);
                    data.CopyTo(joined, old.Length);
                    data = joined;
                }
                fields[frame[pos]] = data;
                pos += 3 + len;
            }
            return true;
        }

        static byte[] MakeFrame(Dictionary<byte, string> reply)
        {
            var body = new MemoryStream();
            var ids = new List<byte>(reply.Keys);
            ids.Sort();
            foreach (byte id in ids)
            {
                if (reply[id] == null)
                    continue;
                byte[] data = Text.GetBytes(reply[id]);
                body.WriteByte(id);
                body.WriteByte((byte)data.Length);
                body.WriteByte((byte)(data.Length >> 8));
                body.Write(data, 0, data.Length);
            }
            int len = (int)body.Length;
            byte[] frame = new byte[3 + len + 2];
            frame[0] = STX;
            frame[1] = (byte)len;
            frame[2] = (byte)(len >> 8);
            Array.Copy(body.ToArray(), 0, frame, 3, len);
            int crc = Crc16(frame, 3 + len);
            frame[3 + len] = (byte)(crc >> 8);
            frame[4 + len] = (byte)crc;
            return frame;
        }

        /// <summary>
        /// CRC-16, polynomial 0x8005, start value 0, most significant bit first.
        /// </summary>
        static int Crc16(byte[] data, int count)
        {
            int crc = 0;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i] << 8;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x8000) != 0 ? (crc << 1) ^ 0x8005 : crc << 1;
                crc &= 0xFFFF;
            }
            return crc;
        }

        static int ReadByte(Stream stream)
        {
            int b = stream.ReadByte();
            if (b < 0)
                throw new IOException("connection closed");
            return b;
        }

        static void ReadExact(Stream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n <= 0)
                    throw new IOException("connection closed");
                offset += n;
                count -= n;
            }
        }
    }
}
