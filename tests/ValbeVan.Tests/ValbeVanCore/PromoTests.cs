using System.Linq;
using ValbeVan.Common.Enums;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class PromoTests
    {
        [Fact]
        public void SelectedProductsMode_OffersTheProductPicker()
        {
            // BuyGetFreeDialog and PriceProfileDialog fill their mode combo from GetProductSelectModes
            // and their list from GetProductSelectList.
            var mode = global::ValbeVan.Shared.GetProductSelectModes().Single(x => x.Description == "Selected Products");

            var list = global::ValbeVan.Shared.GetProductSelectList((ProductSelectMode)mode.Id, null, false);

            Assert.Equal("Selected Products", list.Single().Description);
        }
    }
}
