/*
 * Holds three payment fields and renders them as an XML-style text body, framed with the control
 * characters that LanvotorCommunicationService writes to the port.
 */
namespace TorviVik
{
    public class PaymentRequest
    {
        public string TransactionType { get; set; }
        public string Amount { get; set; }
        public string MerchantReference { get; set; }

        public string BuildPaymentRequest()
        {
            // A null property adds an empty string, leaving an empty element.
            string requestPayload = 
                "<Request>" +
                "<TransactionType>" + TransactionType + "</TransactionType>" +
                "<Amount>" + Amount + "</Amount>" +
                "<MerchantReference>" + MerchantReference + "</MerchantReference>" +
                "</Request>";

            // The frame is STX, body, CR, ETX, CR, so the message ends with CR.
            return LanvotorCommunicationService.STX.ToString() +
                   requestPayload +
                   LanvotorCommunicationService.CR.ToString() +
                   LanvotorCommunicationService.ETX.ToString() +
                   LanvotorCommunicationService.CR.ToString();
        }
    }
}
