/*
 * Runs card payments on a terminal over a serial port, one at a time. Connect opens the port;
 * SendPaymentRequest checks the amount, serializes a Request to XML and starts a worker thread,
 * returning PROCESSING at once. The worker writes an ENQ-CR prefix and the XML, then polls the
 * port until a complete XML reply parses, a parse fails, abort is flagged or the port's read
 * timeout passes. It maps that outcome to a TransactionStatus and raises ProcessingFinished. The
 * caller's thread and the worker share the port, Initialized and the abort flag, and after an
 * exception the worker reopens the port with the stored settings.
 */
using System.IO.Ports;
using System;
using System.Threading;
using System.Globalization;
using System.Text;

namespace CALVONOR.ECRPlugin
{
    /// <summary>
    /// Status reported in ProcessingResult: SUCCESS and FAILED follow the terminal's response code,
    /// and the others follow the communication outcome. SUCCESS is 0, so a result whose Status is
    /// never set reads as SUCCESS.
    /// </summary>
    public enum TransactionStatus
    {
        SUCCESS = 00,
        FAILED = 01,
        INTERNAL_ERROR = 14,
        TIMEOUT = -1,
        COMMUNICATION_ERROR = 44
    }

    /// <summary>
    /// Immediate answer of Connect and SendPaymentRequest; PROCESSING means the real outcome
    /// arrives later through ProcessingFinished.
    /// </summary>
    public enum RequestResult
    {
        FINISHED,
        PROCESSING,
        INVALID_PARAMS,
        BUSY,
        NOT_CONNECTED,
        CONNECTED
    }

    internal enum ResultCommunication
    {
        FINISHED,
        EXPECT_ANOTHER_MESSAGE,
        ERROR,
        TIMEOUT,
        ABORTED
    }

    public delegate void ProcessingResultHandler(ProcessingResult result);

    /// <summary>
    /// Sent by name, not by number: ToString puts "CARD", "CASH" or "USSD" into the request.
    /// </summary>
    public enum PaymentMode
    {
        CARD = 1,
        CASH = 2,
        USSD = 3
    }

    public class TerminalTransactionManager
    {
        public delegate void LogHandler(string message);

        //Main Processing Thread:
        private Thread _communicationThread;
        /// <summary>
        /// Replaced by Connect and by the worker's reconnect, and set to null when opening fails;
        /// the send and receive methods assume it is not null.
        /// </summary>
        private SerialPort _comPort;
        public bool Initialized { get; set; }
        private string ComPortName { get; set; }
        private Parity Parity { get; set; }
        private StopBits StopBits { get; set; }
        private Int32 DataBits { get; set; }
        private Int32 BaudRate { get; set; }
        public event ProcessingResultHandler ProcessingFinished;
        public event LogHandler Log;
        /// <summary>
        /// Seconds that ReceiveFromComPort keeps polling once a reply has begun; set back to 3 for
        /// each transaction.
        /// </summary>
        private int _timeoutTime = 3;
        /// <summary>
        /// Read by both read loops and by ReceiveMessage, which then reports ABORTED; cleared on
        /// every call to StartCommunicationWithTerminal.
        /// </summary>
        private bool _abort = false;

        #region Connection

        /// <summary>
        /// Stop bits and parity are parsed by enum name, for example "One" and "None", which are
        /// names SerialPortHelper lists. Any earlier port is closed and a new one opened with a 90
        /// s read and 60 s write timeout. Every failure, including an unknown enum name, is logged,
        /// closes and drops the port, leaves Initialized false and returns NOT_CONNECTED.
        /// </summary>
        public RequestResult Connect(string comPortName, int baudRate, int dataBits, string stopBits, string parity)
        {
            Initialized = false;
            try
            {
                ComPortName = comPortName;
                BaudRate = baudRate;
                DataBits = dataBits;
                StopBits = (StopBits)Enum.Parse(typeof(StopBits), stopBits);
                Parity = (Parity)Enum.Parse(typeof(Parity), parity);
                if (_comPort != null)
                {
                    _comPort.Close();
                    // Gives the closed port a moment to be released before the same name is opened
                    // again.
                    Thread.Sleep(50);
                }
                // ReadTimeout also sets the worker's total wait for a reply (90 s); ReadExisting
                // itself returns at once and does not use it.
                _comPort = new SerialPort(ComPortName, BaudRate, Parity, DataBits, StopBits)
                {
                    ReadTimeout = 90000,
                    WriteTimeout = 60000,
                };
                _comPort.Open();
                // Bytes left over from before the connection would otherwise be taken as the start
                // of the first reply.
                _comPort.DiscardInBuffer();
                _comPort.DiscardOutBuffer();
                Initialized = true;
                AddLog("[Success] Connected to " + comPortName);
                return RequestResult.CONNECTED;
            }
            catch (Exception ex)
            {
                AddLog("[Exception] " + ex.Message);
                try { _comPort?.Close(); } catch (Exception) { }
                _comPort = null;
                Initialized = false;
                return RequestResult.NOT_CONNECTED;
            }
        }

        /// <summary>
        /// Throws when the port is closed; the worker catches that, reports INTERNAL_ERROR and
        /// tries to reconnect. Each message goes out right after the enquiry bytes.
        /// </summary>
        private void WriteDataToComPort(string msg)
        {
            if (!_comPort.IsOpen)
            {
                throw new Exception("Serial Port on not open on " + ComPortName);
            }
            //send enquiry
            SendEnquiry();
            _comPort.Write(msg);
        }

        private void SendEnquiry()
        {
            // ASCII ENQ (5) followed by CR (13), written as a string like the request itself.
            var enquiry = new byte[] { (byte)5, (byte)13 };
            string asciiMessage = Encoding.ASCII.GetString(enquiry);
            _comPort.Write(asciiMessage);
        }

        private void AddLog(string message)
        {
            Log?.Invoke(message);
        }

        #endregion

        #region Sending Request

        /// <summary>
        /// Uses the port that Connect already opened. The amount is formatted with two decimals in
        /// invariant culture, so 12.5 becomes "12.50" whatever the machine's locale. Returns
        /// NOT_CONNECTED, INVALID_PARAMS, BUSY or PROCESSING; the payment's own result comes only
        /// through ProcessingFinished.
        /// </summary>
        public RequestResult SendPaymentRequest(double amount, string referenceNumber, PaymentMode paymentMode)
        {
            if (!Initialized)
                return RequestResult.NOT_CONNECTED;

            if (!IsValidAmount(amount))
            {
                return RequestResult.INVALID_PARAMS;
            }
            var request = new Request()
            {
                Amount = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", amount),
                ReferenceNumber = referenceNumber,
                PaymentMode = paymentMode.ToString()
            };
            var xmlRequest = XmlHelper.SerializeUtf8<Request>(request);
            return StartCommunicationWithTerminal(xmlRequest);
        }


        /// <summary>
        /// Checks for a running transaction first, because Connect closes and replaces the port the
        /// worker is still using. It reconnects on every call, even when already connected, and the
        /// amount is checked only after the port has been reopened.
        /// </summary>
        public RequestResult SendPaymentRequest(string comPortName, int baudRate, int dataBits, string stopBits, string parity, double amount, string referenceNumber, PaymentMode paymentMode)
        {
            if (_communicationThread != null && _communicationThread.IsAlive)
                return RequestResult.BUSY;
            RequestResult result = Connect(comPortName, baudRate, dataBits, stopBits, parity);
            if (result != RequestResult.CONNECTED)
            {
                return result;
            }
            if (!IsValidAmount(amount))
            {
                return RequestResult.INVALID_PARAMS;
            }
            var request = new Request()
            {
                Amount = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", amount),
                ReferenceNumber = referenceNumber,
                PaymentMode = paymentMode.ToString()
            };
            var xmlRequest = XmlHelper.SerializeUtf8<Request>(request);
            return StartCommunicationWithTerminal(xmlRequest);

        }

        /// <summary>
        /// Zero, negative amounts and NaN fail, since any comparison with NaN is false.
        /// </summary>
        private bool IsValidAmount(double amount)
        {
            return amount >= 0.01;
        }

        /// <summary>
        /// Only one worker may run; while it is alive, further calls return BUSY. The request text
        /// is passed to the thread as its start parameter.
        /// </summary>
        private RequestResult StartCommunicationWithTerminal(string request)
        {
            _abort = false;
            if (_communicationThread != null && _communicationThread.IsAlive)
                return RequestResult.BUSY;
            _communicationThread = new Thread(CommunicateWithTerminal);
            _communicationThread.Start(request);
            return RequestResult.PROCESSING;
        }

        #endregion

        #region Communication thread

        /// <summary>
        /// Runs on the worker thread. It sends the request, collects the reply, maps it to a
        /// ProcessingResult and raises ProcessingFinished on both the normal path and the exception
        /// path.
        /// </summary>
        private void CommunicateWithTerminal(object param)
        {
            var request = (string)param;
            var finalResult = new ProcessingResult();
            try
            {
                // Clears leftovers of an earlier exchange so they are not read as this reply.
                _comPort.DiscardInBuffer();
                _comPort.DiscardOutBuffer();
                
                SendRequestToTerminal(request);
                _timeoutTime = 3;
                ResultCommunication result;
                Response response;
                // Empty reads and a lone ACK are skipped; reading repeats until a parseable reply,
                // an error, an abort or the port's read timeout in total.
                var deadline = DateTime.Now.AddMilliseconds(_comPort.ReadTimeout);
                do
                {
                    result = ReceiveMessage(out response);
                } while (result == ResultCommunication.EXPECT_ANOTHER_MESSAGE && DateTime.Now < deadline);
                // Running out of time while still expecting a message counts as TIMEOUT, so this
                // loop never reaches the EXPECT_ANOTHER_MESSAGE case below.
                if (result == ResultCommunication.EXPECT_ANOTHER_MESSAGE)
                    result = ResultCommunication.TIMEOUT;

                switch (result)
                {
                    case ResultCommunication.FINISHED:
                        // Only "00" is approval; any other code, including null when the element
                        // is missing, gives FAILED with the same details filled in.
                        if (response.Responsecode == "00")
                        {
                            finalResult.Status = TransactionStatus.SUCCESS;
                            finalResult.TranData = new TransactionData()
                            {
                                ResponseCode = response.Responsecode,
                                AuthorizationCode = response.Authorizationcode,
                                ResponseCodeDescription = TransactionStatusHelper.GetStatusDescription(response.Responsecode),
                                MaskedPan = response.MaskedPan,
                                RetrievalReferenceNumber = response.RetrievalReferenceNumber,
                                CardType = response.CardType,
                                CardHolderName = response.CardHolderName,
                                ExpireDate = response.ExpireDate,
                                TerminalID = response.TerminalID,
                                PaymentMode = response.PaymentMode
                            }; 
                        }
                        else
                        {
                            finalResult.Status = TransactionStatus.FAILED;
                            finalResult.TranData = new TransactionData()
                            {
                                ResponseCode = response.Responsecode,
                                AuthorizationCode = response.Authorizationcode,
                                ResponseCodeDescription = TransactionStatusHelper.GetStatusDescription(response.Responsecode),
                                MaskedPan = response.MaskedPan,
                                RetrievalReferenceNumber = response.RetrievalReferenceNumber,
                                CardType = response.CardType,
                                CardHolderName = response.CardHolderName,
                                ExpireDate = response.ExpireDate,
                                TerminalID = response.TerminalID,
                                PaymentMode = response.PaymentMode
                            };
                        }
                        break;
                    case ResultCommunication.TIMEOUT:
                        finalResult.Status = TransactionStatus.TIMEOUT;
                        break;
                    case ResultCommunication.EXPECT_ANOTHER_MESSAGE:
                        finalResult.Status = TransactionStatus.COMMUNICATION_ERROR;
                        break;
                    case ResultCommunication.ERROR:
                        finalResult.Status = TransactionStatus.INTERNAL_ERROR;
                        break;
                    // Status keeps its default, SUCCESS, and TranData stays null, yet the event is
                    // still raised.
                    case ResultCommunication.ABORTED:
                        break;
                    default:
                        finalResult.Status = TransactionStatus.INTERNAL_ERROR;
                        break;
                }
                RaiseProcessingFinished(finalResult);
            }
            catch (Exception ex)
            {
                // Listeners are told of the failure before the reconnect is tried. If reopening
                // fails, the port is dropped and Initialized cleared, so the short
                // SendPaymentRequest overload returns NOT_CONNECTED until Connect succeeds.
                AddLog("[Exception] " + ex.Message);
                finalResult.Status = TransactionStatus.INTERNAL_ERROR;
                RaiseProcessingFinished(finalResult);
                //reconnect
                try
                {
                    AddLog("Trying to reconnect to " + ComPortName);
                    _comPort.Close();
                    Thread.Sleep(50);
                    _comPort = new SerialPort(ComPortName, BaudRate, Parity, DataBits, StopBits)
                    {
                        ReadTimeout = 90000,
                        WriteTimeout = 60000,
                    };
                    _comPort.Open();
                    _comPort.DiscardInBuffer();
                    _comPort.DiscardOutBuffer();
                }
                catch (Exception exInner)
                {
                    AddLog("[Exception] " + exInner.Message);
                    _comPort = null;
                    Initialized = false;
                }
            }
        }

        /// <summary>
        /// One read attempt. The abort check comes before parsing, so text read during an abort is
        /// ignored. Empty input or a lone ACK means read again; anything else must deserialize as a
        /// Response, or the attempt is ERROR.
        /// </summary>
        private ResultCommunication ReceiveMessage(out Response result)
        {
            var ackStr = new string((char)6, 1);
            result = null;
            AddLog("Waiting for input from terminal");
            string fromComPort = ReceiveFromComPort(_timeoutTime);
            if (_abort)
                return ResultCommunication.ABORTED;
            if (String.IsNullOrEmpty(fromComPort) || fromComPort == ackStr)
                return ResultCommunication.EXPECT_ANOTHER_MESSAGE;

            if (!TryParse(fromComPort, out result))
                return ResultCommunication.ERROR;

            string resultMessage = "Message:";
            resultMessage += Environment.NewLine;
            resultMessage += fromComPort;
            AddLog(resultMessage);

            return ResultCommunication.FINISHED;
        }

        /// <summary>
        /// Every ACK becomes a space and leading whitespace is trimmed, so an ACK sent ahead of the
        /// XML does not break deserialization. A parse failure is logged and gives false with a
        /// null result.
        /// </summary>
        private bool TryParse(string fromComPort, out Response result)
        {
            char ack = (char)6;
            try
            {
                if (!String.IsNullOrEmpty(fromComPort))
                {
                    fromComPort = fromComPort.Replace(ack, ' ');
                    fromComPort = fromComPort.TrimStart();
                }
                result = XmlHelper.Deserialize<Response>(fromComPort);
                return true;
            }
            catch (Exception ex)
            {
                AddLog(ex.Message);
            }
            result = null;
            return false;
        }

        /// <summary>
        /// timeout is in seconds. ReadExisting returns only what is buffered now, and each piece is
        /// trimmed before it is appended. Nothing or a lone ACK returns at once; a reply that has
        /// begun is read until it parses or the timeout has passed.
        /// </summary>
        private string ReceiveFromComPort(int timeout)
        {
            string result = String.Empty;

            var startTime = DateTime.Now;
            TimeSpan timeoutSpan = new TimeSpan(0, 0, timeout);
            // An empty first read ends this loop at once, and the worker's loop calls again with
            // no pause, so waiting for the terminal is a busy poll bounded by the 90 s deadline.
            do
            {
                // Whitespace at each chunk's edges is lost, including any inside the XML where a
                // chunk boundary happens to fall.
                result += _comPort.ReadExisting().Trim();
            } while (DateTime.Now - startTime <= timeoutSpan && result.Trim((char)6).Length > 0 && !IsCompleteReply(result) && !_abort);

            string resultMessage = "Received from terminal:";
            resultMessage += Environment.NewLine;
            resultMessage += result;
            AddLog(resultMessage);
            return result;
        }

        /// <summary>
        /// The trailing '&gt;' check comes first, so full deserialization is tried only when the
        /// text could close a document. ACKs are stripped as in TryParse, so text accepted here
        /// also parses there.
        /// </summary>
        private bool IsCompleteReply(string reply)
        {
            if (!reply.EndsWith(">"))
                return false;
            try
            {
                XmlHelper.Deserialize<Response>(reply.Replace((char)6, ' ').TrimStart());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The delegate is copied first so a concurrent unsubscribe cannot null it mid-call. Each
        /// subscriber runs through BeginInvoke on a thread-pool thread, so the worker does not wait
        /// for handlers and one handler's failure does not stop the others.
        /// </summary>
        private void RaiseProcessingFinished(ProcessingResult result)
        {
            var handler = ProcessingFinished;
            if (handler == null)
                return;
            foreach (ProcessingResultHandler target in handler.GetInvocationList())
                target.BeginInvoke(result, null, null);
        }

        private void SendRequestToTerminal(string request)
        {
            var requestMessage = "Sending to terminal:";
            requestMessage += Environment.NewLine;
            requestMessage += request;
            AddLog(requestMessage);
            WriteDataToComPort(request);
        }
        #endregion

        #region Disconnection

        /// <summary>
        /// Works when never connected or already closed. The SerialPort object is kept and
        /// Initialized cleared, so a new transaction needs Connect first, which closes and replaces
        /// that object.
        /// </summary>
        public void DisConnect()
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                    _comPort.Close();
            }
            AddLog("[Success] Disconnected from " + ComPortName);
            Initialized = false;
        }

        #endregion
    }
}
