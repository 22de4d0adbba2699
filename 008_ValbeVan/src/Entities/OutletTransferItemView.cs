/*
 * Maps rows of the vw_OutletTransferItems view, one per transferred stock item. Each row flattens
 * the transfer and its originating and destination outlets, and the product with its type,
 * manufacturer, category and department. It also carries the store, the staff member, and the
 * item's quantities, prices and amounts. ManufacturerId, CategoryId and DepartmentId are nullable,
 * so a product without one reads null there. ReceivedOn is null wherever the view gives no receipt
 * date. No member is marked as the key, so LINQ to SQL can read these rows but does not track them
 * for updates.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_OutletTransferItems")]
    public class OutletTransferItemView
    {
        [Column]
        public string Code { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Discount { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public decimal Gross { get; set; }

        [Column]
        public decimal Net { get; set; }

        [Column]
        public decimal PercentDiscount { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public string ProductUId { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public decimal SellingPrice { get; set; }

        [Column]
        public string Staff { get; set; }

        [Column]
        public int StaffId { get; set; }

        [Column]
        public string StaffUId { get; set; }

        /// <summary>
        /// StockId and TransferId are plain columns here, with no associations, so reaching the
        /// entities they name takes a separate query.
        /// </summary>
        [Column]
        public int StockId { get; set; }

        [Column]
        public double StockIn { get; set; }

        [Column]
        public double StockOut { get; set; }

        [Column]
        public string Store { get; set; }

        [Column]
        public int TransferId { get; set; }

        [Column]
        public string Unit { get; set; }

        /// <summary>
        /// Id is a separate column and is not marked as a key.
        /// </summary>
        [Column]
        public int Id { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public int StoreId { get; set; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public string Type { get; set; }

        /// <summary>
        /// Nullable: a product with no manufacturer yields null here and in Manufacturer.
        /// </summary>
        [Column]
        public int? ManufacturerId { get; set; }

        [Column]
        public string Manufacturer { get; set; }

        /// <summary>
        /// Nullable in the same way as ManufacturerId.
        /// </summary>
        [Column]
        public int? CategoryId { get; set; }

        [Column]
        public string Category { get; set; }

        /// <summary>
        /// Nullable in the same way as ManufacturerId.
        /// </summary>
        [Column]
        public int? DepartmentId { get; set; }

        [Column]
        public string Department { get; set; }

        [Column]
        public decimal CostPrice { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string TransferUId { get; set; }

        [Column]
        public string TransferNo { get; set; }

        [Column]
        public int OriginatingId { get; set; }

        [Column]
        public string OriginatingOutlet { get; set; }

        [Column]
        public int DestinationId { get; set; }

        [Column]
        public string DestinationOutlet { get; set; }

        [Column]
        public int StatusId { get; set; }

        [Column]
        public string Username { get; set; }

        [Column]
        public string ReceivedBy { get; set; }

        /// <summary>
        /// Null until the view supplies a receipt date.
        /// </summary>
        [Column]
        public DateTime? ReceivedOn { get; set; }

        [Column]
        public string Tags { get; set; }
    }
}
