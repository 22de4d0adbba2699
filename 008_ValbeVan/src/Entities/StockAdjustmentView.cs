/*
 * Maps rows of dbo.vw_StockAdjustments, one flat record per stock entry. Each record joins its
 * type, store, product, manufacturer, category, department, staff and locations. Each linked
 * record appears as an int id, a string UId where present, and a display name. With no primary key
 * column, LINQ to SQL treats the type as read-only, so rows can be queried but not inserted,
 * updated or deleted through it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_StockAdjustments")]
    public class StockAdjustmentView
    {
        [Column]
        public int StockId { get; set; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public string Type { get; set; }

        [Column]
        public int StoreId { get; set; }

        [Column]
        public string Store { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public string ProductUId { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int ManufacturerId { get; set; }

        [Column]
        public string ManufacturerUId { get; set; }

        [Column]
        public string Manufacturer { get; set; }

        [Column]
        public int CategoryId { get; set; }

        [Column]
        public string CategoryUId { get; set; }

        [Column]
        public string Category { get; set; }

        [Column]
        public int DepartmentId { get; set; }

        [Column]
        public string DepartmentUId { get; set; }

        [Column]
        public string Department { get; set; }

        /// <summary>
        /// StockIn and StockOut are doubles, while Price and Value are decimal.
        /// </summary>
        [Column]
        public double StockIn { get; set; }

        [Column]
        public double StockOut { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public decimal Value { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public int StockTypeId { get; set; }

        [Column]
        public string StockType { get; set; }

        [Column]
        public int StaffId { get; set; }

        [Column]
        public string Staff { get; set; }

        [Column]
        public DateTime Date { get; set; }

        /// <summary>
        /// UniqueKey is a plain string column; it is not mapped as a key, so the DataContext does
        /// not track rows by it.
        /// </summary>
        [Column]
        public string UniqueKey { get; set; }

        /// <summary>
        /// OutletId is nullable, so rows with no outlet read as null rather than 0.
        /// </summary>
        [Column]
        public int? OutletId { get; set; }

        [Column]
        public string Outlet { get; set; }

        [Column]
        public string Unit { get; set; }

        [Column]
        public string StaffUId { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        /// <summary>
        /// Current and snap locations each come as a nullable id and group id plus names; any of
        /// those ids may be null.
        /// </summary>
        [Column]
        public int? CurrentLocationId { get; set; }

        [Column]
        public string CurrentLocation { get; set; }

        [Column]
        public int? CurrentLocationGroupId { get; set; }

        [Column]
        public string CurrentLocationGroup { get; set; }

        [Column]
        public int? SnapLocationId { get; set; }

        [Column]
        public string SnapLocation { get; set; }

        [Column]
        public int? SnapLocationGroupId { get; set; }

        [Column]
        public string SnapLocationGroup { get; set; }
    }
}
