/*
 * Reply fields filled by XML deserialization of the text read from the terminal; the transaction
 * manager copies each one into TransactionData and tests Responsecode for approval.
 */
using System.Xml.Serialization;

namespace CALVONOR.ECRPlugin
{
    public class Response
    {
        public string MaskedPan { get; set; }
        public string Responsecode { get; set; } //00 - approved, else - declined
        public string Authorizationcode { get; set; }
        public string RetrievalReferenceNumber { get; set; }
        public string CardType { get; set; }
        public string ExpireDate { get; set; }
        public string TerminalID { get; set; }
        public string CardHolderName { get; set; }
        public string PaymentMode { get; set; }

    }
}
