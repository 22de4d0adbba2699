using ValbeVan.Common.Enums;
using Xunit;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan.Tests.ValbeVanObjects
{
    public class SqlFactoryTests
    {
        [Fact]
        public void InvoicesQueryFiltersByTypeUserAndStatus()
        {
            var sql = SqlFactory.GetInvoices(InvoiceTypes.PreSales, "o'neil", SalesStatus.Picked);

            Assert.Equal("SELECT * FROM vw_Invoices WHERE Id > 0" +
                $" AND TypeId = {(int)InvoiceTypes.PreSales}" +
                " AND EnteredBy = 'o''neil'" +
                $" AND StatusId = {(int)SalesStatus.Picked}", sql);
        }
    }
}
