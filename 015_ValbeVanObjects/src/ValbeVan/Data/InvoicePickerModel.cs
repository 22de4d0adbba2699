/*
 * Holds a staff id and name together with a quantity.
 */
namespace ValbeVan.Data
{
    public sealed class InvoicePickerModel
    {
        public int StaffId { get; set; }
        public string Staff { get; set; }
        public decimal Quantity { get; set; }
    }
}
