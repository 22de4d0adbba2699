/*
 * Holds an indexed, labelled sales figure that may be null.
 */
namespace ValbeVan.Common.Desktop.Models
{
    public class SalesTotal
    {
        public int IndexNo { get; set; }


        public string Id { get; set; }

        public decimal? NValue { get; set; }

        public decimal Value
        {
            // Reads a null NValue as 0, and writing Value always stores a non-null amount.
            get { return NValue ?? 0; }
            set { NValue = value; }
        }
  
    }
}
