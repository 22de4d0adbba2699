/*
 * Runs one card purchase against a Hydrogen Pay terminal over TCP, using newline-terminated JSON.
 * HandlePaymentAsync stores the amount and reference in fields, and ProcessPaymentAsync then
 * connects, sends a PURCHASE request, reads one reply line and turns it into a success or failure
 * through the base class. Each network, timeout and JSON error is logged and becomes a failed
 * response rather than escaping. The connection lasts for one payment only, because the finally
 * block always disconnects, and the per-payment fields are overwritten on each call.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValbeVan.Common.Enums;
using ValbeVan.WPF;
using ValbeVan.Common;

namespace ValbeVan.ECR
{
    /// <summary>
    /// TCP-based payment provider for Hydrogen Pay
    /// </summary>
    public class HydrogenPayTcpPayment : PaymentProviderBase
    {
        /// <summary>
        /// Host, port and one timeout (default 300000 ms, i.e. five minutes) are fixed per
        /// instance; the timeout bounds the connect wait, the stream's read and write timeouts, and
        /// the wait for the reply.
        /// </summary>
        private readonly string _host;
        private readonly int _port;
        private readonly int _timeoutMilliseconds;

        /// <summary>
        /// Connection and payment state shared between the private methods of a single payment;
        /// Disconnect resets the connection fields to null after each attempt.
        /// </summary>
        private TcpClient _client;
        private NetworkStream _stream;
        private decimal _amount;
        private string _reference;

        public HydrogenPayTcpPayment(string host, int port, int outletId, int timeoutMs = 300000)
            : base(POSTerminalProviders.HydrogenPay, $"{host}:{port}", "Hydrogen Pay", outletId)
        {
            _host = host;
            _port = port;
            _timeoutMilliseconds = timeoutMs;
        }

        /// <summary>
        /// The outer catch is a backstop: ProcessPaymentAsync already catches Exception, so the
        /// caller still gets a failed response even if something escapes it.
        /// </summary>
        protected override async Task HandlePaymentAsync(decimal amount, string reference)
        {
            _amount = amount;
            _reference = reference;

            try
            {
                await ProcessPaymentAsync();
            }
            catch (Exception e)
            {
                LogError($"Payment processing failed: {e.Message}");
                ProcessFailedResponse($"Payment failed: {e.Message}", _reference);
            }
        }

        /// <summary>
        /// Main payment processing
        /// </summary>
        private async Task ProcessPaymentAsync()
        {
            try
            {
                LogInfo($"Starting payment - Amount: {_amount:C}, Reference: {_reference}");

                // Connect to terminal
                LogInfo($"Connecting to {_host}:{_port}");
                // Returns false only when the socket reports it is not connected; timeouts and
                // connect faults arrive as exceptions and go to the catch blocks below.
                bool connected = await ConnectAsync();

                if (!connected)
                {
                    ProcessFailedResponse("Cannot connect to Hydrogen Pay terminal. Please check network connection.", _reference);
                    return;
                }

                LogInfo("Connected successfully");

                // Send purchase request
                string amountText = _amount.ToString();
                // decimal.ToString() uses the current culture with no currency formatting, so
                // 1500.50m is sent as "1500.50" under a culture that uses a point as its decimal
                // separator.
                var request = new HydrogenTcpRequest
                {
                    TransactionType = "PURCHASE",
                    TransactionAmount = amountText
                };

                LogInfo($"Sending payment request - Type: {request.TransactionType}, Amount: {amountText}");

                var response = await SendRequestAsync(request);

                if (response == null)
                {
                    ProcessFailedResponse("No response received from Hydrogen Pay terminal.", _reference);
                    return;
                }

                LogInfo($"Received response - Status: {response.TransactionStatus}, Reference: {response.TransactionReference}");

                // Success needs the exact, case-sensitive status "APPROVED"; any other value, null
                // included, becomes a failure such as "Transaction DECLINED".
                if (response.TransactionStatus == "APPROVED")
                {
                    // The amount reported as paid is the amount that was requested, and a missing
                    // terminal reference is passed on as an empty string.
                    ProcessSuccessResponse("Transaction Approved", _amount, _reference, response.TransactionReference ?? string.Empty);
                }
                else
                {
                    ProcessFailedResponse($"Transaction {response.TransactionStatus}", _reference);
                }
            }
            catch (SocketException ex)
            {
                LogError($"Socket error: {ex.Message}");
                ProcessFailedResponse($"Network error: {ex.Message}", _reference);
            }
            catch (TimeoutException ex)
            {
                LogError($"Timeout: {ex.Message}");
                ProcessFailedResponse($"Terminal not responding. Please try again.", _reference);
            }
            catch (JsonException ex)
            {
                LogError($"JSON error: {ex.Message}");
                ProcessFailedResponse($"Invalid response from terminal: {ex.Message}", _reference);
            }
            catch (Exception ex)
            {
                LogError($"Unexpected error: {ex.Message}");
                ProcessFailedResponse($"Payment failed: {ex.Message}", _reference);
            }
            finally
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Connect to terminal
        /// </summary>
        private async Task<bool> ConnectAsync()
        {
            try
            {
                _client = new TcpClient();

                // The connect attempt races a delay of the full timeout; when the delay wins, the
                // client is closed and a TimeoutException is thrown.
                var connectTask = _client.ConnectAsync(_host, _port);
                var timeoutTask = Task.Delay(_timeoutMilliseconds);

                var completedTask = await Task.WhenAny(connectTask, timeoutTask);

                if (completedTask == timeoutTask)
                {
                    _client?.Close();
                    throw new TimeoutException("Connection timeout");
                }

                // The connect task's AggregateException is unwrapped so that a SocketException
                // reaches the socket-specific catch in ProcessPaymentAsync.
                if (connectTask.IsFaulted)
                {
                    throw connectTask.Exception?.InnerException ??
                          new Exception("Connection failed");
                }

                if (!_client.Connected)
                {
                    return false;
                }

                // The stream is kept for SendRequestAsync; the reply wait there is also limited by
                // its own cancellation token.
                _stream = _client.GetStream();
                _stream.ReadTimeout = _timeoutMilliseconds;
                _stream.WriteTimeout = _timeoutMilliseconds;

                return true;
            }
            catch
            {
                _client?.Close();
                throw;
            }
        }

        /// <summary>
        /// Send request and receive response
        /// </summary>
        private async Task<HydrogenTcpResponse> SendRequestAsync(HydrogenTcpRequest request)
        {
            var jsonRequest = JsonConvert.SerializeObject(request);
            LogInfo($"Request JSON: {jsonRequest}");

            // The trailing newline marks the end of the request, and the reply is framed the same
            // way.
            var requestBytes = Encoding.UTF8.GetBytes(jsonRequest + "\n");

            await _stream.WriteAsync(requestBytes, 0, requestBytes.Length);
            await _stream.FlushAsync();

            var buffer = new byte[4096];
            var responseBuilder = new StringBuilder();

            using (var cts = new CancellationTokenSource(_timeoutMilliseconds))
            {
                try
                {
                    // Reads in chunks of up to 4096 bytes and stops once a newline has arrived,
                    // the peer closes (0 bytes read) or the token expires.
                    while (!cts.Token.IsCancellationRequested)
                    {
                        var bytesRead = await _stream.ReadAsync(buffer, 0, buffer.Length, cts.Token);

                        if (bytesRead == 0)
                            break;

                        responseBuilder.Append(Encoding.UTF8.GetString(buffer, 0, bytesRead));

                        var currentResponse = responseBuilder.ToString();
                        if (currentResponse.Contains("\n"))
                            break;
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation becomes a TimeoutException so the caller shows "Terminal not
                    // responding".
                    throw new TimeoutException("Response timeout");
                }
            }

            // Trim drops the newline terminator; an empty or whitespace-only reply yields null,
            // which the caller reports as "No response received".
            var responseText = responseBuilder.ToString().Trim();
            LogInfo($"Response JSON: {responseText}");

            if (string.IsNullOrEmpty(responseText))
            {
                return null;
            }

            // Malformed JSON throws a JsonException, which ProcessPaymentAsync turns into "Invalid
            // response from terminal".
            return JsonConvert.DeserializeObject<HydrogenTcpResponse>(responseText);
        }

        /// <summary>
        /// Disconnect from terminal
        /// </summary>
        private void Disconnect()
        {
            try
            {
                LogInfo("Disconnecting from terminal");
                _stream?.Close();
                _client?.Close();
            }
            catch
            {
                // Ignore disconnect errors
            }
            finally
            {
                _stream = null;
                _client = null;
            }
        }

        /// <summary>
        /// Logging errors are swallowed so that a logging failure cannot interrupt or change the
        /// outcome of a payment.
        /// </summary>
        private void LogInfo(string message)
        {
            try
            {
                App.Log($"[HydrogenPay] {message}", Common.Enums.LogType.Info);
            }
            catch
            {
                // Ignore logging errors
            }
        }

        private void LogError(string message)
        {
            try
            {
                App.Log($"[HydrogenPay ERROR] {message}", Common.Enums.LogType.Error);
            }
            catch
            {
                // Ignore logging errors
            }
        }

        /// <summary>
        /// Drops any open connection before the base class clears the event subscribers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Disconnect();
            }
            base.Dispose(disposing);
        }
    }
}
