/*
 * Product flags that can be toggled, Taxable 0 through Produce 5.
 */
namespace ValbeVan.Common.Enums
{
    public enum ProductSwitchItem
    {
        Taxable,
        Watched,
        RawMaterial,
        Online,
        Active,
        Produce,
        /// <summary>
        /// Disable and DeleteProducts both carry Active's value, 4.
        /// </summary>
        Disable = Active,
        DeleteProducts = Active,
        Production = Produce,
        IsTaxable = Taxable

    }
}
