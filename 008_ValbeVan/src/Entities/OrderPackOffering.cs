/*
 * Holds one priced pack option of a product; its text shows the pack size to two decimals, so 2.50
 * reads 2.5.
 */
namespace ValbeVan.Entities
{
    public sealed class OrderPackOffering
    {
        public int PriceId { get; set; }
        public int ProductId { get; set; }
        public string Description { get; set; }
        public double PackSize { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1:0.##} units)", Description, PackSize);
        }
    }
}
