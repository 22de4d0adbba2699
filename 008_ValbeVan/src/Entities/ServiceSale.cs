using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    /// <summary>
    /// Maps dbo.ServiceSales with only the generated key.
    /// </summary>
    [Table(Name = "dbo.ServiceSales")]
    public class ServiceSale
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ServiceSaleId { get; set; }
    }
}
