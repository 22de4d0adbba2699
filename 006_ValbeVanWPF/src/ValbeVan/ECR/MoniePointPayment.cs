/*
 * Runs one card payment on a MoniePoint terminal over a serial port. HandlePaymentAsync builds a
 * payment request, exchanges it through LanvotorCommunicationService, and then parses the XML
 * reply into a MoniePointResponse. Response code "00" becomes a success and every other outcome
 * becomes a failure through the base class. Any exception, including one raised while parsing,
 * becomes a failed response carrying the exception message.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using System.Threading.Tasks;
using TorviVik;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.ECR
{
    public class MoniePointPayment : PaymentProviderBase
    {
        /// <summary>
        /// Serial line speed and a 300000 ms (five-minute) limit for the terminal exchange, passed
        /// to the communication service for each payment.
        /// </summary>
        private const int baudRate = 115200;
        private const int timeoutMilliseconds = 300000;

        public MoniePointPayment(string port, int outletId)
            : base(POSTerminalProviders.MoniePoint, port, "MoniePoint", outletId)
        {
        }

        protected override async Task HandlePaymentAsync(decimal amount, string reference)
        {
            try
            {
                // SerialPort is the port name given to the base class; the service is disposed
                // once the exchange ends, even when it throws.
                using (var communicationService = new LanvotorCommunicationService(SerialPort, baudRate, timeoutMilliseconds))
                {
                    // "N2" with the invariant culture gives "1,234.50" for 1234.5m, and removing
                    // the comma yields "1234.50".
                    var paymentRequest = new PaymentRequest
                    {
                        TransactionType = "1",
                        Amount = amount.ToString("N2", CultureInfo.InvariantCulture).Replace(",", string.Empty),
                        MerchantReference = reference
                    };

                    string responseXml = null;
                    // The exchange runs synchronously; a result of 0 means a reply arrived, and
                    // any other code is turned into text by GetErrorMessage.
                    var result = communicationService.PaymentSendAndReceive(out responseXml, paymentRequest);

                    if (result == 0)
                    {
                        var response = ParseResponseXml(responseXml);
                        if (response == null)
                        {
                            ProcessFailedResponse("Payment completed, but the response was empty", reference);
                        }

                        // For a reply of "00" the description comes from the TransactionResponses
                        // table through ResponseDescription.
                        if (response.ResponseCode == "00")
                        {
                            // The terminal's Amount is divided by 100 before it is reported, so a
                            // reply amount of 150000 is recorded as 1500.
                            ProcessSuccessResponse(response.ResponseDescription, response.Amount / 100, reference, response.TransactionReference);
                        }
                        else
                        {
                            ProcessFailedResponse(response.ResponseDescription, reference);
                        }
                    }
                    else
                    {
                        ProcessFailedResponse(communicationService.GetErrorMessage(result), reference);
                    }
                }
            }
            catch (Exception ex)
            {
                // This catches connection errors, XML parse errors and failed lookups of a
                // response code in the table alike.
                ProcessFailedResponse(ex.Message, reference);
            }

            await Task.FromResult(0);
        }

        /// <summary>
        /// Keeps only the text from the first '&lt;' to the last '&gt;', so
        /// "xx&lt;R&gt;…&lt;/R&gt;yy" parses as "&lt;R&gt;…&lt;/R&gt;"; a reply with no '&lt;'
        /// makes Substring throw, and HandlePaymentAsync reports that throw as a failure.
        /// </summary>
        private static MoniePointResponse ParseResponseXml(string xml)
        {
            var xDoc = XDocument.Parse(xml.Substring(xml.IndexOf('<'), xml.LastIndexOf('>') - xml.IndexOf('<') + 1));

            // Reads a direct child of the root element whose name matches the property name
            // exactly; a missing element gives null, and any "null" text inside the value is
            // removed.
            string GetValue(string key)
            {
                return xDoc.Root.Element(key)?.Value.Replace("null", string.Empty);
            }

            // If parsing fails, for example on an empty or missing value, the result is 0; parsing
            // uses the current culture.
            decimal GetValueDecimal(string key)
            {
                decimal.TryParse(GetValue(key), out var result);

                return result;
            }

            return new MoniePointResponse
            {
                MaskedPan = GetValue(nameof(MoniePointResponse.MaskedPan)),
                ResponseCode = GetValue(nameof(MoniePointResponse.ResponseCode)),
                AuthorizeCode = GetValue(nameof(MoniePointResponse.AuthorizeCode)),
                CardHolderName = GetValue(nameof(MoniePointResponse.CardHolderName)),
                Amount = GetValueDecimal(nameof(MoniePointResponse.Amount)),
                RetrievalRefNo = GetValue(nameof(MoniePointResponse.RetrievalRefNo)),
                TerminalID = GetValue(nameof(MoniePointResponse.TerminalID)),
                TransTime = GetValue(nameof(MoniePointResponse.TransTime)),
                PaymentMethod = GetValue(nameof(MoniePointResponse.PaymentMethod)),
                CardScheme = GetValue(nameof(MoniePointResponse.CardScheme)),
                MerchantReference = GetValue(nameof(MoniePointResponse.MerchantReference)),
                TransactionReference = GetValue(nameof(MoniePointResponse.TransactionReference))
            };
        }
    }
}
