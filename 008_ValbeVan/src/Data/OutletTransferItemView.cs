/*
 * Flat row for one line of an outlet-to-outlet transfer. It joins the item's product with its
 * manufacturer, category and department, its store and stock entry, and the staff who entered it.
 * It also carries the parent transfer's number, originating and destination outlets, status and
 * receipt details. It holds no logic: every member is a plain settable property, so the values are
 * only as consistent as whatever fills them.
 */
namespace ValbeVan.Data
{
    using System;
    public sealed class OutletTransferItemView
    {
        public int Id { get; set; }
        public string Remarks { get; set; }
        public int StoreId { get; set; }
        public string Store { get; set; }
        public int TypeId { get; set; }
        public string Type { get; set; }
        public int ProductId { get; set; }
        public string ProductUId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Manufacturer, category and department ids are nullable, so a product lacking any of them
        /// still fits this row.
        /// </summary>
        public int? ManufacturerId { get; set; }
        public string Manufacturer { get; set; }
        public int? CategoryId { get; set; }
        public string Category { get; set; }
        public int? DepartmentId { get; set; }
        public string Department { get; set; }
        public decimal CostPrice { get; set; }
        public decimal SellingPrice { get; set; }
        public int StockId { get; set; }
        public decimal StockIn { get; set; }
        public decimal StockOut { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal Gross { get; set; }
        public decimal PercentDiscount { get; set; }
        public decimal Discount { get; set; }
        public decimal Net { get; set; }
        public int StaffId { get; set; }
        public string StaffUId { get; set; }
        public string Staff { get; set; }
        public string EnteredBy { get; set; }
        public DateTime EnteredOn { get; set; }
        public int TransferId { get; set; }
        public string TransferUId { get; set; }
        public string TransferNo { get; set; }
        public int OriginatingId { get; set; }
        public string OriginatingOutlet { get; set; }
        public int DestinationId { get; set; }
        public string DestinationOutlet { get; set; }
        public int StatusId { get; set; }
        public string Username { get; set; }
        public DateTime Date { get; set; }
        public string ReceivedBy { get; set; }
        /// <summary>
        /// ReceivedOn is nullable while Date is not, so a row can carry its transfer date before
        /// any receipt time is set.
        /// </summary>
        public DateTime? ReceivedOn { get; set; }
        public string Tags { get; set; }
    }
}
