using System.Linq;
using ValbeVan.Data;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class InvoiceItemPickModelTests
    {
        [Fact]
        public void PickRows_KeepTheirBatchAndShowTheirItem()
        {
            // PickBatchDialog builds its rows as new InvoiceItemPickModel(x) over the vw_InvoiceItems rows, shows
            // their Tags and, for the batch picked in its combo, keeps the rows of that BatchNo and the search.
            var rows = new[] { new InvoiceItemView { Id = 1, BatchNo = 2, Code = "AMX5", Description = "Amoxil 500mg" } }
                .Select(x => new InvoiceItemPickModel(x)).ToList();

            Assert.Single(rows.Where(x => x.BatchNo == 2).Where(x => x.Tags.Search("amoxil")));
        }
    }
}
