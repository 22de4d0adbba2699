/*
 * Transaction details handed to ProcessingFinished listeners, copied field by field from the
 * terminal's Response, plus a looked-up description of the response code.
 */
namespace CALVONOR.ECRPlugin
{
    public class TransactionData
    {
        public string MaskedPan { get; set; }
        public string ResponseCode { get; set; }
        public string ResponseCodeDescription { get; set; }
        public string AuthorizationCode { get; set; }
        public string RetrievalReferenceNumber { get; set; }
        public string CardType { get; set; }
        public string ExpireDate { get; set; }
        public string TerminalID { get; set; }
        public string CardHolderName { get; set; }
        public string PaymentMode { get; set; }
        /// <summary>
        /// TransMode and CardBrand are fixed strings, not taken from the reply.
        /// </summary>
        public string TransMode { get { return "POS/Online"; } }
        public string CardBrand { get { return "POS/Online"; } }

    }
}
