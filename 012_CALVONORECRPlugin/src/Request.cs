/*
 * Payment fields that are serialized to XML and written to the terminal as one request.
 */
using System.Xml.Serialization;

namespace CALVONOR.ECRPlugin
{
    public class Request
    {
        public string PaymentMode { get; set; }
        public string ReferenceNumber { get; set; }
        public string Amount { get; set; }

    }
}
