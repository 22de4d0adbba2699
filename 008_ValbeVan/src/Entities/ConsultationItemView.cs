/*
 * Row of the vw_ConsultationItems view that pairs each consultation item's price and quantity with
 * display fields: description, cost price, gross, the taxable, fraction, selected and watched
 * flags, and a CartItemType.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_ConsultationItems")]
    public class ConsultationItemView
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public bool AllowFractions { get; set; }

        /// <summary>
        /// The stored integer is read straight into the CartItemType enum, so the view's values
        /// must line up with that enum's members.
        /// </summary>
        [Column]
        public global::ValbeVan.Common.Enums.CartItemType CartItemType { get; set; }

        [Column]
        public int ConsultationId { get; set; }

        [Column]
        public decimal CostPrice { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Gross { get; set; }

        [Column]
        public bool IsSelected { get; set; }

        [Column]
        public int ItemId { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public bool Taxable { get; set; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public bool Watched { get; set; }
    }
}
