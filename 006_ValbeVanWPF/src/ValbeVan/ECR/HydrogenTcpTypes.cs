using System.Net.Sockets;
using Newtonsoft.Json;

namespace ValbeVan.ECR
{
    /// <summary>
    /// TCP request structure
    /// </summary>
    public class HydrogenTcpRequest
    {
        /// <summary>
        /// The terminal reads these exact lowercase JSON names, so the attributes must stay even if
        /// the properties are renamed.
        /// </summary>
        [JsonProperty("transactionType")]
        public string TransactionType { get; set; }

        [JsonProperty("transactionAmount")]
        public string TransactionAmount { get; set; }
    }

    /// <summary>
    /// TCP transaction response
    /// </summary>
    public class HydrogenTcpResponse
    {
        /// <summary>
        /// Only these two fields are read from the reply; any other fields the terminal sends are
        /// ignored when deserialising.
        /// </summary>
        [JsonProperty("transactionStatus")]
        public string TransactionStatus { get; set; }

        [JsonProperty("transactionReference")]
        public string TransactionReference { get; set; }
    }
}
