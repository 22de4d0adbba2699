/*
 * Runs card payments on a Global Accelerex terminal over a serial link through the plugin's
 * TerminalTransactionManager. HandlePaymentAsync stores the amount and reference, connects with
 * fixed serial settings, and sends the request; the outcome comes back later through the
 * ProcessingFinished event into ProcessResult. ProcessResult builds a text summary of the result,
 * disconnects, and reports success or failure through the base class. Plugin log messages and
 * error notes are collected in an in-memory list.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using CALVONOR.ECRPlugin;
using ValbeVan.Common;

namespace ValbeVan.ECR
{
    public class GAPayment : PaymentProviderBase
    {
        private readonly List<string> _logs;
        private readonly TerminalTransactionManager _transactionManager;
        private const int _baud = 115200;
        private const string _parity = "Even";
        private const string _stop = "One";
        private const int _data = 8;
        public GAPayment(string port, int outletId) : base(POSTerminalProviders.GAAccelerex, port, "Global Accelerex", outletId)
        {
            _logs = new List<string>();
            _transactionManager = new TerminalTransactionManager();
            // ProcessResult runs when the terminal finishes, not when HandlePaymentAsync returns,
            // so the outcome is reported from the event.
            _transactionManager.ProcessingFinished += ProcessResult;
            _transactionManager.Log += AddLog;
        }
        /// <summary>
        /// The processing result does not carry the amount or reference, so both are kept here;
        /// each new request overwrites them.
        /// </summary>
        private decimal _amount;
        private string _refrence;
        protected override async Task HandlePaymentAsync(decimal amount, string reference)
        {
            _amount = amount;
            _refrence = reference;

            // The serial port comes from the base class. Any connect result other than CONNECTED
            // is reported as a failure straight away.
            if (_transactionManager.Connect(SerialPort, _baud, _data, _stop, _parity) == RequestResult.CONNECTED)
            {
                var result = _transactionManager.SendPaymentRequest((double)amount, reference, PaymentMode.CARD);
                // PROCESSING means the terminal accepted the request and the outcome arrives
                // through the event. Any other code fails now, with the enum name as the message.
                if (result != RequestResult.PROCESSING)
                {
                    ProcessFailedResponse(result.ToString(), reference);
                }
            }
            else
            {
                ProcessFailedResponse("could not connect to port", reference);
            }
        }
        private void ProcessResult(ProcessingResult result)
        {
            try
            {
                var log = new StringBuilder();
                log.AppendFormat("Status: \"{0}\"\r\n", result.Status.ToString());
                if (result.TranData != null)
                {
                    log.AppendFormat("\r\nTransaction data:\r\n");
                    log.AppendFormat("Masked Pan: {0}\r\n", result.TranData.MaskedPan);
                    log.AppendFormat("Response Code Description: {0}\r\n", result.TranData.ResponseCodeDescription);
                    log.AppendFormat("Retrieval Reference Number: {0}\r\n", result.TranData.RetrievalReferenceNumber);
                    log.AppendFormat("CardBrand: {0}\r\n", result.TranData.CardBrand);
                    log.AppendFormat("CardType: {0}\r\n", result.TranData.CardType);
                }
                // If TranData is null, reading ResponseCode throws. The catch below turns that
                // into a reported failure instead of leaving the payment unanswered.
                try
                {
                    _transactionManager.DisConnect();
                    // Only response code "00" counts as approved. Any other code is reported as a
                    // failure, with the built status text as the message.
                    if (result.TranData.ResponseCode == "00")
                    {
                        ProcessSuccessResponse(log.ToString(), _amount, _refrence, String.Empty);
                    }
                    else
                    {
                        ProcessFailedResponse(log.ToString(), _refrence);
                    }
                }
                catch (Exception ex)
                {
                    _transactionManager.DisConnect();
                    ProcessFailedResponse("Did not get a valid response from the terminal\n" + ex.Message,
                        _refrence);
                    AddLog("Did not get a valid response from the terminal\n" + ex.Message);
                }
            }
            catch (Exception ex)
            {
                // An error here, for example from reading Status, is only logged. No success or
                // failure is reported to the base class.
                _transactionManager.DisConnect();
                AddLog("Did not get a valid response from the terminal\n" + ex.Message);
            }
        }
        protected void AddLog(string msg)
        {
            // Logging must never throw back into the payment flow, so any exception from adding an
            // entry is discarded.
            try { _logs.Add(msg); }
            catch { }
        }

    }
}
