/*
 * Maps the dbo.vw_Prices view with no columns, so its rows carry no data.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Prices")]
    public class PriceView
    {
    }
}
