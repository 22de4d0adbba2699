/*
 * Row for one stock movement. It joins the product with its manufacturer, category and department
 * (each with an id and universal id), the store, stock type, staff and outlet, plus current and
 * snapshot locations with their groups.
 */
namespace ValbeVan.Data
{
    using System;
    public sealed class StockAdjustmentView
    {
        public int StockId { get; set; }
        public int TypeId { get; set; }
        public string Type { get; set; }
        public int StoreId { get; set; }
        public string Store { get; set; }
        public int ProductId { get; set; }
        public string ProductUId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Unlike the nullable OutletId, the manufacturer, category and department ids are plain
        /// ints and can never hold null.
        /// </summary>
        public int ManufacturerId { get; set; }
        public string ManufacturerUId { get; set; }
        public string Manufacturer { get; set; }
        public int CategoryId { get; set; }
        public string CategoryUId { get; set; }
        public string Category { get; set; }
        public int DepartmentId { get; set; }
        public string DepartmentUId { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// Quantities are double while Price and Value are decimal; C# has no implicit conversion
        /// between the two, so code mixing them must cast.
        /// </summary>
        public double StockIn { get; set; }
        public double StockOut { get; set; }
        public decimal Price { get; set; }
        public decimal Value { get; set; }
        public string Remarks { get; set; }
        public int StockTypeId { get; set; }
        public string StockType { get; set; }
        public int StaffId { get; set; }
        public string Staff { get; set; }
        public DateTime Date { get; set; }
        public string UniqueKey { get; set; }
        public int? OutletId { get; set; }
        public string Outlet { get; set; }
        public string Unit { get; set; }
        public string StaffUId { get; set; }
        public string EnteredBy { get; set; }
        /// <summary>
        /// All current and snap location fields are nullable, so a movement may carry neither
        /// location set, either one, or both.
        /// </summary>
        public int? CurrentLocationId { get; set; }
        public string CurrentLocation { get; set; }
        public int? CurrentLocationGroupId { get; set; }
        public string CurrentLocationGroup { get; set; }
        public int? SnapLocationId { get; set; }
        public string SnapLocation { get; set; }
        public int? SnapLocationGroupId { get; set; }
        public string SnapLocationGroup { get; set; }
    }
}
