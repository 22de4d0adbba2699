using System;
using System.Collections.Generic;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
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

        [Fact]
        public void InvoiceUploadSendsProductLinesAsTheDatabaseTypesThem()
        {
            var invoice = new InvoiceView { Id = 5, InvoiceNo = "0005", Customer = "A", EnteredOn = new DateTime(2024, 1, 2) };
            var items = new List<InvoiceItemView>
            {
                new InvoiceItemView { Id = 11, InvoiceId = 5, SalesItemTypeId = (SalesItemType)0, Description = "Soap" },
                new InvoiceItemView { Id = 12, InvoiceId = 5, SalesItemTypeId = (SalesItemType)1, Description = "Delivery" },
            };

            var sql = SqlFactory.GetInvoiceUpload(invoice, items, 3);

            Assert.Contains("InvoiceItems WHERE OutletId = 3 AND Id = 11", sql);
            Assert.DoesNotContain("AND Id = 12)", sql);
        }
    }
}
