using System;

namespace ValbeVan.Objects
{

    /// <summary>
    /// Represents an Item that is waiting for return
    /// 
    /// Will be persisted in a file
    /// </summary>
    public class SimpleRefundItem
    {
        public SimpleRefundItem()
        {
        }

        /// <summary>
        /// Expects "Code/Description/Price/Quantity" as written by Serialize. Code must not contain
        /// '/', or the fields shift.
        /// </summary>
        public SimpleRefundItem(string dataString)
        {
            var items = dataString.Split('/');
            Code = items[0];
            Description = items[1];
            Price = Convert.ToDecimal(items[2]);
            Quantity = Convert.ToDouble(items[3]);
        }

        /// <summary>
        /// Item Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Item Description
        /// </summary>
        public string Description { get; set; }
        
        /// <summary>
        /// Item Price that was sold
        /// </summary>
        public decimal Price { get; set; }
        
        /// <summary>
        /// Item Quantity that was sold
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Price times Quantity
        /// </summary>
        public decimal Total { get { return (Price * (decimal)Quantity); } }


        /// <summary>
        /// Serializes the Item into a string
        /// </summary>
        public string Serialize()
        {
            // Slashes are removed from Description so the four fields split back cleanly. Price
            // 2.50 and Quantity 3 give a Total of 7.50.
            return string.Format("{0}/{1}/{2}/{3}", Code, Description.Replace("/", string.Empty), Price, Quantity);
        }
    }
}
