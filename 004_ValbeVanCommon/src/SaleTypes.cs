// Do not change the case on these 
// Enum items,  they are meant to be
// displayed 
namespace ValbeVan.Common
{
    /// <summary>
    /// The names are meant for display. Credit takes the implicit value 1.
    /// </summary>
    public enum SaleTypes
    {
        Cash = 0,
        Credit
    }
}
