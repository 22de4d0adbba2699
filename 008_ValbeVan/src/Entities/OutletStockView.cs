/*
 * Maps rows of the vw_OutletStocks view: the quantity of one product at one outlet, with the
 * outlet's name. The view declares no key, so its rows are only read.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_OutletStocks")]
    public class OutletStockView
    {
        [Column]
        public string Outlet { get; set; }

        [Column]
        public int OutletId { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }
    }
}
