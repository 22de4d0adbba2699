/*
 * Input for one terminal call. Each UPSLECR method reads only its own fields: Purchase reads the
 * string AMOUNT, while Reversal and Refund read the decimal amounts.
 */
namespace TELVITO.IObjects
{
    public class CPOSRequest
    {
        
        public CPOSRequest()
        {
            // Every new request starts with currency code 566. Purchase, Reversal and Refund send
            // that code unless the caller overwrites CURRENCY.
            this.CURRENCY = "566";
        }
        public string AMOUNT { get; set; }
        public int OPERATION { get; set; }
        public string TERMINALID { get; set; }
        public string ERRORDESCRIPTION { get; set; }
        public string CURRENCY { get; set; }
        public string ADDITIONAL_DATA { get; set; }
        public decimal cancellationAmount { get; set; }
        public decimal refundAmount { get; set; }
        public string AUTHORISATIONCODE { get; set; }
        public string RRN { get; set; }
        public string ReceiptData { get; set; }


    }
}
