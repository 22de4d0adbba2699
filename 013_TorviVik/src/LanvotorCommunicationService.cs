/*
 * Talks to a device over a serial port using request/reply messages framed with control
 * characters. Each payment call first sends ENQ CR and expects an ACK CR reply. It then writes the
 * framed request built by PaymentRequest and polls for a reply ending in CR, which it decodes as
 * UTF-8. Every step returns an int status: 0 is success, and each negative value names the failing
 * step; GetErrorMessage turns these into text. Errors inside the exchange methods are logged to
 * the console rather than thrown.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;

namespace TorviVik
{
    public class LanvotorCommunicationService : IDisposable
    {
        /// <summary>
        /// Framing characters written into outgoing commands and compared directly against received
        /// bytes in the reply checks.
        /// </summary>
        internal const char STX = (char)0x02;
        internal const char ETX = (char)0x03;
        internal const char ENQ = (char)0x05;
        internal const char ACK = (char)0x06;
        internal const char CR = (char)0x0D;

        /// <summary>
        /// Status codes returned by the exchange methods: zero for success and a distinct negative
        /// value for each failure point, each mapped to text in GetErrorMessage.
        /// </summary>
        public const int SuccessStatus = 0;
        public const int PortNotOpenStatus = -1;
        public const int SendErrorStatus = -2;
        public const int ReceiveErrorStatus = -3;
        public const int ReceiveTimeoutStatus = -4;
        public const int InvalidResponseLengthStatus = -5;
        public const int InvalidAcknowledgeResponseStatus = -6;
        public const int InvalidConnectionStatusResponse = -7;
        public const int ReceiveConnectionErrorStatus = -8;

        public const int ReceiveTimeoutStatusWithPartialResponse = -9;

        private readonly SerialPort serialPort;

        /// <summary>
        /// Opens the port at once, so a missing or busy port makes construction throw. The timeout
        /// set afterwards serves as the polling deadline in ReadResponse rather than as a
        /// blocking-read limit.
        /// </summary>
        public LanvotorCommunicationService(string portName, int baudRate, int timeoutMilliseconds)
        {
            serialPort = new SerialPort(portName, baudRate);
            serialPort.Open();
            serialPort.ReadTimeout = timeoutMilliseconds;
        }

        private int CheckConnection()
        {
            try
            {
                if (!serialPort.IsOpen)
                {
                    Console.WriteLine($"Error checking connection: Port '{serialPort.PortName}' is not open.");
                    return PortNotOpenStatus;
                }

                // Probe sent before every payment; the device is expected to answer ACK CR.
                var status = SendCommand(ENQ.ToString() + CR.ToString());
                if (status != SuccessStatus)
                {
                    return status;
                }

                // With minimumExpectedLen 1, ReadResponse returns only once at least two bytes
                // ending in CR have arrived, so a bare ACK CR reply of 2 bytes is accepted.
                status = ReadResponse(out byte[] response, minimumExpectedLen: 1);
                if (status != SuccessStatus)
                {
                    return status;
                }

                // Only the first two bytes are checked; any extra bytes before the final CR are
                // ignored.
                if (response.Length >= 2 && response[0] == ACK && response[1] == CR)
                {
                    return SuccessStatus;
                }
                else
                {
                    return InvalidConnectionStatusResponse;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error checking connection: " + ex.Message);
                // Any unexpected exception here is reported as a connection error instead of
                // propagating.
                return ReceiveConnectionErrorStatus;
            }
        }

        /// <summary>
        /// Performs one full exchange: connection probe, request write, reply read. response stays
        /// null on any failure, so callers must check the returned status before using it.
        /// </summary>
        public int PaymentSendAndReceive(out string response, PaymentRequest request)
        {
            response = null;
            int status = CheckConnection();
            if (status != SuccessStatus)
            {
                return status;
            }

            try
            {
                string requestPayload = request.BuildPaymentRequest();
                status = SendCommand(requestPayload);
                if (status != SuccessStatus)
                {
                    return status;
                }

                // minimumExpectedLen 2 requires at least three bytes, the last being CR, before
                // the reply is accepted.
                status = ReadResponse(out byte[] responseBuffer, minimumExpectedLen: 2);
                if (status != SuccessStatus)
                {
                    return status;
                }

                // The whole raw reply is decoded, including any ACK and CR control bytes; no
                // framing is stripped here.
                response = System.Text.Encoding.UTF8.GetString(responseBuffer);
                return status;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error reading response: " + ex.Message);
                // Exceptions from building the request, such as calling BuildPaymentRequest on a
                // null request, land here and are reported with this status, not SendErrorStatus.
                return InvalidAcknowledgeResponseStatus;
            }
        }

        private int SendCommand(string command)
        {
            try
            {
                // Write(string) encodes the text with the port's Encoding, which is ASCII by
                // default, so non-ASCII characters in the request are not sent as typed.
                serialPort.Write(command);
                return SuccessStatus;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error sending command: " + ex.Message);
                return SendErrorStatus;
            }
        }

        /// <summary>
        /// Polls the port until more than minimumExpectedLen bytes ending in CR have arrived and
        /// nothing is pending, or until ReadTimeout ms have passed since the start.
        /// </summary>
        private int ReadResponse(out byte[] response, int minimumExpectedLen)
        {
            response = null;
            DateTime startTime = DateTime.Now;
            List<byte> bytesReceived = new List<byte>();
            Console.WriteLine($"Timeout in milliseconds: {serialPort.ReadTimeout}");

            // The deadline is wall-clock time since entry compared with ReadTimeout; the loop
            // spins without sleeping and re-checks the buffer on each pass.
            while ((DateTime.Now - startTime).TotalMilliseconds < serialPort.ReadTimeout)
            {
                try
                {
                    if (serialPort.BytesToRead > 0)
                    {
                        // Only the count already buffered is requested, so Read returns without
                        // waiting for more data.
                        int bytesReturned = serialPort.BytesToRead;
                        byte[] buffer = new byte[bytesReturned];
                        serialPort.Read(buffer, 0, bytesReturned);
                        bytesReceived.AddRange(buffer);
                    }

                    // Returns at the first instant the input buffer is empty after enough bytes
                    // have arrived and the last one is the terminating CR.
                    if (serialPort.BytesToRead == 0 && bytesReceived.Count > minimumExpectedLen
                        && bytesReceived[bytesReceived.Count - 1] == CR)
                    {
                        response = bytesReceived.ToArray();
                        return SuccessStatus;
                    }
                }
                catch (Exception ex)
                {
                    // A read failure discards any bytes already gathered.
                    Console.WriteLine("Error reading response: " + ex.Message);
                    response = null;
                    return ReceiveErrorStatus;
                }
            }

            // Bytes collected before the deadline are dropped; the caller only learns of the
            // timeout.
            Console.WriteLine($"received bytes: {bytesReceived.Count}");
            return ReceiveTimeoutStatus;
        }

        /// <summary>
        /// Strips the ACK CR prefix and the trailing CR from a validated reply. Example: ACK CR 'A'
        /// 'B' CR is 5 bytes, so contentLength is 5 - 3 = 2, and result holds 'A' 'B' copied from
        /// offset 2.
        /// </summary>
        private int ExtractBytesContent(out byte[] result, byte[] response)
        {
            result = null;
            if (IsValidAcknowledgeResponse(response))
            {
                int contentOffset = 2;
                int contentLength = response.Length - 3;
                if (contentLength < 0)
                {
                    Console.WriteLine("Invalid response length");
                    return InvalidResponseLengthStatus;
                }

                result = new byte[contentLength];
                Array.Copy(response, contentOffset, result, 0, contentLength);
                return SuccessStatus;
            }
            else return InvalidAcknowledgeResponseStatus;
        }

        private bool IsValidAcknowledgeResponse(byte[] response)
        {
            // At least three bytes are required so that the ACK CR prefix and the closing CR
            // cannot overlap.
            if (response.Length >= 3 && response[0] == ACK && response[1] == CR && response[response.Length - 1] == CR)
            {
                return true;
            }

            Console.WriteLine("Got an invalid acknowledge response");
            return false;
        }

        public string GetErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case SuccessStatus:
                    return "Payment successful.";
                case PortNotOpenStatus:
                    return "Error: Port is not open.";
                case SendErrorStatus:
                    return "Error sending command.";
                case ReceiveErrorStatus:
                    return "Error reading response.";
                case ReceiveTimeoutStatus:
                    return "Timeout while waiting for response.";
                case ReceiveTimeoutStatusWithPartialResponse:
                    return "Timeout with partial response";
                case InvalidResponseLengthStatus:
                    return "Invalid response length.";
                case InvalidAcknowledgeResponseStatus:
                    return "Invalid acknowledge response.";
                case InvalidConnectionStatusResponse:
                    return "Invalid connection status response.";
                case ReceiveConnectionErrorStatus:
                    return "Error checking connection.";
                default:
                    // Unknown codes, including positive ones, get a generic message that carries
                    // the number.
                    return $"Unhandled error. Status code: {errorCode}";
            }
        }

        /// <summary>
        /// Closes the port only if it is still open. Close failures are logged and swallowed, so
        /// Dispose does not throw.
        /// </summary>
        public void Dispose()
        {
            if (serialPort != null && serialPort.IsOpen)
            {
                try
                {
                    serialPort.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error closing serial port: " + ex.Message);
                }
            }
        }
    }
}
