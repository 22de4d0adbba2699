/*
 * Holds the fields of a MoniePoint terminal reply, each one filled from the XML element of the
 * same name.
 */
namespace ValbeVan.ECR
{
    public class MoniePointResponse
    {
        public string MaskedPan { get; set; }

        public string ResponseCode { get; set; }

        public string AuthorizeCode { get; set; }

        public string CardHolderName { get; set; }

        public decimal Amount { get; set; }

        public string RetrievalRefNo { get; set; }

        public string TerminalID { get; set; }

        public string TransTime { get; set; }

        public string PaymentMethod { get; set; }

        public string CardScheme { get; set; }

        public string MerchantReference { get; set; }

        public string TransactionReference { get; set; }

        /// <summary>
        /// Looked up in TransactionResponses.Responses on every read; a code missing from the table
        /// throws KeyNotFoundException, and a null code throws before the lookup.
        /// </summary>
        public string ResponseDescription => TransactionResponses.Responses[ResponseCode.ToString()];
    }
}
