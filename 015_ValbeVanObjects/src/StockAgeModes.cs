/*
 * Ties each age mode to a StockTypes member, so the two convert by cast.
 */
namespace ValbeVan.Objects
{
    public enum StockAgeModes
    {
        /// <summary>
        /// None is -1, which no StockTypes member uses, since those start at 0.
        /// </summary>
        None = -1,
        Supply = StockTypes.Supply,
        Adjustment = StockTypes.AdjustIn,
        Transfer = StockTypes.TransferIn,
    }
}
