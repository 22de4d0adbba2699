/*
 * Runs one card payment for a fixed amount on a terminal attached to a serial port, choosing among
 * three nested payment classes by provider. Each Pay call builds a fresh UnifiedPayment,
 * EvlatorPayment or GAPayment and returns whether the terminal approved. UnifiedPayment reaches
 * Bitel or Verifone through their vendor libraries, and EvlatorPayment makes one blocking
 * send-and-receive call. GAPayment starts a request and learns the result through events, so Pay
 * spins until its Waiting flag is cleared. Connection failures and empty responses surface as
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using Evlator.Till;
using CALVONOR.ECRPlugin;
using ValbeVan.Common;
using TELVITO;
using TELVITO.IObjects;
using ECR_POSLINK;

namespace ValbeVan
{
    public class ECRHandler
    {
        public string TransactionRef { get; set; }
        public string CardBankName { get; set; }
        public string CardType { get; set; }

        private readonly decimal _amount;
        private readonly string _serialPort;
        private readonly string _ecrDescription;
        private readonly POSTerminalProviders _provider;

        /// <summary>
        /// Each Bitel or Verifone call sets this: to the terminal's response after a Bitel approval
        /// (code 0000), otherwise to null. Evlator and GA calls leave it unchanged.
        /// </summary>
        protected POS_Response bitelResponse;

        public ECRHandler(decimal amount, POSTerminalProviders provider, string serialPort, string ecrDescription)
        {
            _amount = amount;
            // Made once per instance. The Evlator and GA terminals receive this reference, while the
            // unified path sends its own audit number.
            TransactionRef = Shared.GenerateOrderRef();
            CardBankName = "Auto";
            CardType = "Auto";
            _provider = provider;
            _serialPort = serialPort;
            _ecrDescription = ecrDescription;
        }

        public POS_Response BitelResponse
        {
            get
            {
                return bitelResponse;
            }
        }

        public string BitelResponseString
        {
            get
            {
                // Joins nine fields with commas in this fixed order, from terminal id through
                // approval code. Gives an empty string when no Bitel approval is stored.
                return bitelResponse == null ? string.Empty : bitelResponse.TERMINAL_ID + "," + bitelResponse.TRAN_NUMBER + "," + bitelResponse.MODE_OF_PAYMENT + "," + bitelResponse.CARD_TYPE + "," + bitelResponse.AUDIT_NUMBER + "," + bitelResponse.MASKED_PAN + "," + bitelResponse.STATUS_CODE + "," + bitelResponse.STATUS_DESCRIPTION + "," + bitelResponse.APPROVAL_CODE;
            }
        }

        /// <summary>
        /// Blocks the calling thread until the terminal answers. Exceptions from the payment
        /// classes propagate to the caller.
        /// </summary>
        public bool Pay()
        {
            switch(_provider)
            {
                case POSTerminalProviders.Bitel:
                case POSTerminalProviders.Verifone:
                    var unifiedPayment = new UnifiedPayment(_amount, _provider, _serialPort, _ecrDescription);
                    var unifiedResponse = unifiedPayment.Send();
                    bitelResponse = _provider == POSTerminalProviders.Bitel ? unifiedPayment.BitelResponse : null;
                    return unifiedResponse;           
                case POSTerminalProviders.EvlatorPOS:
                    var evlatorPayment = new EvlatorPayment(_amount, TransactionRef, new SerialPort(_serialPort));
                    return evlatorPayment.Send();
                case POSTerminalProviders.GAGlobal:
                    var gaPayment = new GAPayment(_amount, TransactionRef, new SerialPort(_serialPort));
                    gaPayment.Send();
                    // Waiting is cleared only in GAPayment.ProcessResult, which runs from the
                    // manager's ProcessingFinished event. The memory barrier makes each pass read
                    // the flag again. The loop has no timeout.
                    while (gaPayment.Waiting)
                    {
                        System.Threading.Thread.MemoryBarrier();
                    }
                    return gaPayment.Success;
            }
            // Reached for any provider value other than the four handled cases.
            throw new InvalidOperationException("Unrecognized payment provider selected, please try again.");
        }
       
        /// <summary>
        /// Dispatches on the provider and wraps the Bitel and Verifone vendor calls. For Bitel it
        /// keeps the approved response for ECRHandler to copy.
        /// </summary>
        protected class UnifiedPayment
        {
            private readonly decimal Amount;
            private readonly string SerialPort;
            private readonly string ECRDescription;           

            private readonly POSTerminalProviders Provider;

            public POS_Response BitelResponse { get; set; }

            private string TerminalId
            {
                get
                {
                    return "VCNMULTI";
                }
            }

            public UnifiedPayment(decimal amount, POSTerminalProviders provider, string serialPort, string ecrDescription)
            {
                Amount = amount;
                Provider = provider;
                SerialPort = serialPort;
                ECRDescription = ecrDescription;
            }

            /// <summary>
            /// Any provider other than Bitel or Verifone throws, so ECRHandler only creates this
            /// class for those two.
            /// </summary>
            public bool Send()
            {
                switch(Provider)
                {
                    case POSTerminalProviders.Bitel:                        
                        return SendBitel();                        
                    case POSTerminalProviders.Verifone:                        
                        return SendVerifone();                       
                }
                throw new InvalidOperationException("Unrecognized payment method");
            }

            private bool SendBitel()
            {
                // The amount is sent in major units as a double. The Verifone and Evlator paths send
                // minor units instead.
                var request = new POS_REQUEST
                {
                    AMOUNT = (double)Amount,                    
                    ECR_ID = ECRDescription,
                    AUDIT_NUMBER = Common.Utils.GetDateCode(),           
                    CURRENCY = "566",
                    COMPORT = SerialPort,
                    BAUDRATE = 115200
                };

                var errorMessage = string.Empty;
                // Only code 0000 counts as approval and stores the response in BitelResponse. 0099
                // and every other code return false. A null response throws instead of returning
                // false.
                var response = new POS_MANAGER().Payment(request);
                bool isSuccessfulPayment;
                if (response != null)
                {
                    if (response.RESPONSE_CODE.Equals("0000"))
                    {
                        isSuccessfulPayment = true;
                        BitelResponse = response;
                    }
                    else if (response.RESPONSE_CODE.Equals("0099"))
                    {
                        isSuccessfulPayment = false;
                    }
                    else
                    {
                        isSuccessfulPayment = false;
                    }
                    
                }
                else
                {
                    throw new InvalidOperationException(errorMessage);
                }

                // Forces a full collection and waits for pending finalizers after each terminal
                // call, before the result is returned.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                return isSuccessfulPayment;
            }

            private bool SendVerifone()
            {
                var upsl = new UPSLECR();
                var requestInformation = new CPOSRequest();
                // Converts to minor units as a plain integer string. For example, 1234.5 becomes
                // 123450, which N0 formats as "123,450" and the Replace turns into "123450".
                requestInformation.AMOUNT =  (Amount * 100).ToString("N0", CultureInfo.InvariantCulture).Replace(",", string.Empty);
                requestInformation.CURRENCY = "566";
                requestInformation.TERMINALID = "VCNMULTI";
                var errorMessage = string.Empty;
                // The library fills errorMessage through the out parameter. It becomes the
                // exception text when no response comes back.
                var response = upsl.Purchase(requestInformation, out errorMessage);
                bool isSuccessfulPayment;
                if (response != null)
                {
                    // Only host code "00" is an approval. "ER3" and any other code return false.
                    if (response.ResponseCodeHost.Equals("00"))
                    {
                        isSuccessfulPayment = true;
                    }
                    else if (response.ResponseCodeHost.Equals("ER3"))
                    {
                        isSuccessfulPayment = false;
                    }
                    else
                    {
                        isSuccessfulPayment = false;
                    }
                    
                }
                else
                {
                    throw new InvalidOperationException(errorMessage);
                }

                // The locals are dropped before the forced collection below.
                response = null;
                requestInformation = null;

                GC.Collect();
                GC.WaitForPendingFinalizers();

                return isSuccessfulPayment;
            }            
        }

        /// <summary>
        /// Sends the reference and amount to the Evlator till in a single blocking call. The reply
        /// is written into a StringBuilder.
        /// </summary>
        protected class EvlatorPayment
        {
            private readonly decimal Amount;
            private readonly string TransactionRef;
            private readonly SerialPort Port;

            public string ErrorMessage { get; private set; }

            public EvlatorPayment(decimal amount, string tranRef, SerialPort port)
            {
                Amount = amount;
                TransactionRef = tranRef;
                Port = port;
            }

            public bool Send()
            {                
                var till = new Till();
                int errorCode;
                StringBuilder data = new StringBuilder();
                // The payload is the reference, a comma, and the amount in minor units. For
                // example, reference R1 and amount 10.50 give "R1,1050".
                var sData = string.Format("{0},{1}", TransactionRef, (Amount * 100).ToString("N0", CultureInfo.InvariantCulture).Replace(",", string.Empty));
                var timeout = 480000; // 8 minutes
                // The till writes its reply into data. A non-zero errorCode means the exchange
                // itself failed, and it is turned into ErrorMessage.
                errorCode = till.sendReceiveData(Port.PortName, data, sData, timeout);

                if (errorCode != 0)
                {
                    ErrorMessage = till.errnoToString(errorCode);
                    return false;
                }

                // Approved only when the reply compares equal to "0". Any other reply, including
                // an empty one, returns false.
                return string.Compare(data.ToString(), "0") == 0;                
            }            
        }

        /// <summary>
        /// Drives the GA terminal through TerminalTransactionManager, whose events report progress
        /// and the final result. Send only starts the payment, and the outcome arrives later in
        /// ProcessResult.
        /// </summary>
        protected class GAPayment
        {
            /// <summary>
            /// Serial settings passed to Connect; parity and stop bits go as strings.
            /// </summary>
            private readonly int _baud = 115200;
            private readonly string _parity = "Even";
            private readonly string _stop = "One";
            private readonly int _data = 8;

            private string _response;
            private readonly decimal _amount;
            private readonly string _transactionRef;
            private readonly SerialPort _port;
            private readonly TerminalTransactionManager _transactionManager;
            /// <summary>
            /// Collects messages from the manager's Log event and the failure notes written in
            /// ProcessResult.
            /// </summary>
            private readonly List<string> _logs = new List<string>();

            public string ErrorMessage { get; private set; }

            /// <summary>
            /// Set to true only when the result's transaction data has response code "00".
            /// </summary>
            public bool Success { get; private set; }

            /// <summary>
            /// Raised by Send once the request is accepted and cleared by ProcessResult.
            /// ECRHandler.Pay polls it.
            /// </summary>
            public bool Waiting { get; private set; }

            public GAPayment(decimal amount, string tranRef, SerialPort port)
            {
                _amount = amount;
                _transactionRef = tranRef;
                _port = port;
                _transactionManager = new TerminalTransactionManager();
                // The handlers are attached here, before Send connects, so a result arriving at
                // any point after the request is handled.
                _transactionManager.ProcessingFinished += ProcessResult;
                _transactionManager.Log += AddLog;
            }

            /// <summary>
            /// The amount goes as a double in major units, with PaymentMode.CARD. Waiting is set
            /// only when the request returns PROCESSING. Any other result throws with that result's
            /// name, and a failed connection throws before any request is sent.
            /// </summary>
            public void Send()
            {
                var res = _transactionManager.Connect(_port.PortName, _baud, _data, _stop, _parity);
                if (res == RequestResult.CONNECTED)
                {
                    var response = _transactionManager.SendPaymentRequest((double)_amount, _transactionRef, PaymentMode.CARD);
                    if (response == RequestResult.PROCESSING)
                    {
                        Waiting = true;
                        return;
                    }

                    throw new InvalidOperationException(response.ToString());
                }

                throw new InvalidOperationException("could not connect to port");
            }
            
            /// <summary>
            /// Builds a status text from the result, disconnects and records success. Whatever
            /// happens, Waiting ends false, which releases the wait in Pay.
            /// </summary>
            private void ProcessResult(ProcessingResult result)
            {
                try
                {
                    var sb = new StringBuilder();
                    sb.AppendFormat("Status: \"{0}\"\r\n", result.Status.ToString());

                    if (result.TranData != null)
                    {
                        sb.AppendFormat("\r\nTransaction data:\r\n");
                        sb.AppendFormat("Masked Pan: {0}\r\n", result.TranData.MaskedPan);
                        sb.AppendFormat("Response Code Description: {0}\r\n", result.TranData.ResponseCodeDescription);
                        sb.AppendFormat("Retrieval Reference Number: {0}\r\n", result.TranData.RetrievalReferenceNumber);
                        sb.AppendFormat("CardBrand: {0}\r\n", result.TranData.CardBrand);
                        sb.AppendFormat("CardType: {0}\r\n", result.TranData.CardType);
                    }

                    try
                    {
                        _transactionManager.DisConnect();
                        _response = sb.ToString();
                        // When TranData is null, reading ResponseCode throws. The inner catch
                        // disconnects again and logs, and Success stays false.
                        Success = result.TranData.ResponseCode == "00";
                    }
                    catch (Exception e)
                    {
                        _transactionManager.DisConnect();
                        AddLog("Did not get a valid response from the terminal\n" + e.Message);
                    }

                    // Also cleared in the finally below, so Pay stops waiting even if the status
                    // formatting or the inner catch throws.
                    Waiting = false;
                }
                catch (Exception e)
                {
                    _transactionManager.DisConnect();
                    AddLog("Did not get a valid response from the terminal\n" + e.Message);
                }
                finally
                {
                    Waiting = false;
                }
            }

            /// <summary>
            /// Runs both for the manager's Log event and from ProcessResult. Any exception from
            /// adding the message is swallowed, so logging cannot break either caller.
            /// </summary>
            protected void AddLog(string msg)
            {
                try
                {
                    _logs.Add(msg);
                }
                catch
                {
                } // intentional
            }
        }
    }
}
