namespace ValbeVan.Objects
{
    public enum StockAgeModes
    {
        None = -1,
        /// <summary>
        /// Values mirror StockTypes so a mode casts straight to its stock movement type; None (-1)
        /// matches no stock type.
        /// </summary>
        Supply = (int)StockTypes.Supply,
        Adjustment = (int)StockTypes.AdjustIn,
        Transfer = (int)StockTypes.TransferIn,
    }
}
