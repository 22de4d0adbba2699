using System;

namespace ValbeVan.Common.Desktop.Models
{
    /// <summary>
    /// Refund line stored as slash-separated text: Code/Description/Price/Quantity.
    /// </summary>
    public class SimpleRefundItem
    {
        public SimpleRefundItem() { }

        /// <summary>
        /// Needs at least four parts or indexing throws; numbers are parsed with the current
        /// culture, as Serialize writes them.
        /// </summary>
        public SimpleRefundItem(string dataString)
        {
            var items = dataString.Split('/');
            Code = items[0];
            Description = items[1];
            Price = Convert.ToDecimal(items[2]);
            Quantity = Convert.ToDouble(items[3]);
        }
        public string Code { get; set; }

        public string Description { get; set; }

        public decimal Price { get; set; }

        public double Quantity { get; set; }


        public decimal Total => Price * Convert.ToDecimal(Quantity);

        public string Serialize()
        {
            // Removes slashes from Description so the text splits back into four parts. Slashes in
            // Code are not removed.
            return $"{Code}/{Description.Replace("/", string.Empty)}/{Price}/{Quantity}";
        }
    }
}
