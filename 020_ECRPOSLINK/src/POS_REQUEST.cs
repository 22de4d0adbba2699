/*
 * Carries the fields of one POS request and is exposed to COM with an auto-dual class interface,
 * so COM clients can create it and set its properties.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace ECR_POSLINK
{
    [Serializable()]
    [ComVisible(true), Guid("AEC52C71-1E60-4CE6-A9E8-6AA9E04C0E2F"), ClassInterface(ClassInterfaceType.AutoDual)]
    public class POS_REQUEST
    {
        /// <summary>
        /// Only TEXTMSG is defaulted and the other strings stay null, so Validate throws unless
        /// AUDIT_NUMBER and ECR_ID are set.
        /// </summary>
        public POS_REQUEST() {
            this.TEXTMSG = "";
        }
        public string AUDIT_NUMBER { get; set; }
        public string ECR_ID { get; set; }
        public double AMOUNT { get; set; }
        public string CURRENCY { get; set; }
        public string TRAN_NUMBER { get; set; }
        public string RRN { get; set; }
        public string COMPORT { get; set; }
        public int BAUDRATE { get; set; }
        public string APPROVAL_CODE { get; set; }
        public string TEXTMSG { get; set; }
        public int TIMEOUT_SECONDS { get; set; }
        public string BILLERID { get; set; }
        public string PAYER_PARAMETER { get; set; }
        public string PHONENUMBER { get; set; }
    }
}
